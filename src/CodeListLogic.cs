/*
 * Fills the code list of a CodeListForm and places it on screen. init loads the codes for hanKbn
 * (or for the parent code in parentMode) and optionally filters them by prefix. It sorts them by
 * sort key and code, then builds the list lines and the parallel selectList. It then places the
 * form beside target, sizes it from the code master and keeps it on the working area. select maps
 * the chosen list index back through selectList to write the result into the form.
 */
namespace torrelio
{
    using System.Collections;
    using System.Windows.Forms;
    using System.Drawing;
    using System;

    public class CodeListLogic : BaseSimpleLogic
    {
        private CodeListForm myForm;
        private SortedList codeList;
        /// <summary>
        /// Kept in the same order as lstCode.Items, because both are filled in one loop, so a list
        /// index also indexes this list.
        /// </summary>
        private ArrayList selectList;

        public CodeListLogic(CodeListForm _thisForm) : base(_thisForm)
        {
            myForm = _thisForm;
        }

        public void select(bool isKeyMode)
        {
            ListBox listControl = myForm.lstCode;
            // With nothing selected, the call does nothing and the form stays open.
            if (listControl.SelectedIndex < 0)
            {
            }
            else
            {
                Hashtable hash = (Hashtable)selectList[listControl.SelectedIndex];
                if (myForm.parentMode)
                {
                    // Only the child code is returned in parent mode; hanNm keeps its earlier
                    // value.
                    myForm.hanCd = hash[CodeUtil.id_c_han_cd].ToString();
                }
                else
                {
                    myForm.hanCd = hash[CodeUtil.id_han_cd].ToString();
                    myForm.hanNm = hash[CodeUtil.id_han_nm].ToString();
                }
                myForm.isKeySelect = isKeyMode;
                end();
            }
        }

        // Form 初期表示
        public void init()
        {
            ArrayList extKeys = null;
            if (!string.IsNullOrEmpty(myForm.extMap))
            {
                extKeys = new ArrayList();
                // For example, "a=x,b=y" gives the keys a and b. Text without "=" is used whole as
                // a key.
                var extData = myForm.extMap.Split(',');
                foreach (var e in extData)
                {
                    var extElement = e.Split('=');
                    extKeys.Add(extElement[0]);
                }
            }

            // データロード

            if (myForm.parentMode)
            {
                // Parent mode loads the codes under pHanCd; otherwise all codes of hanKbn are
                // loaded.
                codeList = CodeUtil.getCodeMap(myForm.hanKbn, myForm.pHanCd);
            }
            else
            {
                codeList = CodeUtil.getCodeMap(myForm.hanKbn);
            }

            SortedList sorter = new SortedList();
            foreach (Hashtable hash in codeList.Values)
            {
                String key;
                if (myForm.parentMode)
                {
                    key = hash[CodeUtil.id_c_han_cd].ToString();
                }
                else
                {
                    key = hash[CodeUtil.id_han_cd].ToString();
                }
                if (myForm.hintMode && !string.IsNullOrEmpty(myForm.nowValue))
                {
                    // Keeps only codes beginning with nowValue, e.g. "12" keeps 123 and drops 312.
                    if (key.IndexOf(myForm.nowValue) != 0)
                    {
                        continue;
                    }
                }
                // An empty sort-key name means codes sort by code alone. Otherwise the key becomes
                // "sortvalue/code", so the sort value decides order first and the code breaks
                // ties.
                if (!"".Equals(CodeUtil.id_sort_key))
                {
                    key = hash[CodeUtil.id_sort_key].ToString() + "/" + key;
                }
                // SortedList.Add throws on a duplicate key. Two entries with the same sort value
                // and code therefore stop init, and the error reaches the form's Load handler.
                sorter.Add(key, hash);
            }
            selectList = new ArrayList();
            ListBox lc = myForm.lstCode;
            lc.Items.Clear();
            foreach (Hashtable hash in sorter.Values)
            {
                String selectItem;
                if (myForm.parentMode)
                {
                    selectItem = hash[CodeUtil.id_c_han_cd].ToString() + " " + hash[CodeUtil.id_han_nm].ToString();
                }
                else
                {
                    selectItem = hash[CodeUtil.id_han_cd].ToString() + " " + hash[CodeUtil.id_han_nm].ToString();
                }
                if (extKeys != null)
                {
                    foreach (String ek in extKeys)
                    {
                        // Each extra field named in extMap is appended after the name, separated
                        // by spaces.
                        selectItem += " " + hash[ek].ToString();
                    }
                }
                lc.Items.Add(selectItem);
                selectList.Add(hash);
            }
            if (lc.Items.Count > 0)
            {
                // The first item is preselected, so Enter right away picks it.
                lc.SelectedIndex = 0;
            }
            // フォームの表示位置を調整
            Form parentForm = myForm.target.FindForm();
            // Adds the Top and Left of every ancestor up to the top-level form, whose own Top and
            // Left are screen coordinates. Frame and title-bar sizes are not included.
            int top = myForm.target.Top;
            int left = myForm.target.Left;
            Control parentControl = myForm.target.Parent;
            while (parentControl != null)
            {
                top += parentControl.Top;
                left += parentControl.Left;
                parentControl = parentControl.Parent;
            }

            myForm.Top = top;
            // Places the form's left edge at the right edge of target.
            myForm.Left = left + myForm.target.Width;

            // size
            if (!"".Equals(CodeUtil.id_mst_size))
            {
                // An empty master value keeps the designer size. Non-numeric text makes int.Parse
                // throw, which stops init.
                Hashtable mHash = CodeUtil.getObject(CodeUtil.id_mst_cd, myForm.hanKbn);
                if (mHash != null)
                {
                    string iSize = mHash[CodeUtil.id_mst_size].ToString();
                    if (!"".Equals(iSize))
                    {
                        int size = int.Parse(iSize);
                        myForm.Width = size;
                    }
                }
            }
            if (!"".Equals(CodeUtil.id_mst_height))
            {
                Hashtable mHash = CodeUtil.getObject(CodeUtil.id_mst_cd, myForm.hanKbn);
                if (mHash != null)
                {
                    string iSize = mHash[CodeUtil.id_mst_height].ToString();
                    if (!"".Equals(iSize))
                    {
                        int size = int.Parse(iSize);
                        myForm.Height = size;
                    }
                }
            }
            if (!"".Equals(CodeUtil.id_mst_font))
            {
                Hashtable mHash = CodeUtil.getObject(CodeUtil.id_mst_cd, myForm.hanKbn);
                if (mHash != null)
                {
                    string iSize = mHash[CodeUtil.id_mst_font].ToString();
                    if (!"".Equals(iSize))
                    {
                        // Keeps the current font name and changes only its size.
                        myForm.lstCode.Font = new Font(myForm.lstCode.Font.Name, float.Parse(iSize));
                    }
                }
            }

            // ディスプレイ領域はみ出し調整
            try
            {
                // Any failure here leaves the position unadjusted instead of stopping the form.
                Screen screen = Screen.FromControl(parentForm);
                // Measures how far the form's bottom edge reaches past the top of the working
                // area. With a working area at Y 0 and 1000 high, Top 900 and Height 225 give
                // 1125, so Top moves up by 125 to 775.
                int bottomOver = myForm.Top - screen.WorkingArea.Y + myForm.Height;
                if (bottomOver > screen.WorkingArea.Height)
                {
                    myForm.Top -= (bottomOver - screen.WorkingArea.Height);
                }
                // Same correction horizontally, pulling the form left until its right edge fits.
                int rightOver = myForm.Left - screen.WorkingArea.X + myForm.Width;
                if (rightOver > screen.WorkingArea.Width)
                {
                    myForm.Left -= (rightOver - screen.WorkingArea.Width);
                }
            }
            catch { }
        }
    }
}
