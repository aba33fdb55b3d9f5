/*
 * Shows a search form modally and returns its selected value, or an empty string when nothing was
 * selected. Forms with SaveMode are cached in a static table keyed by parentId plus "/" plus the
 * form name. A later call with the same key shows the earlier instance, with its state, instead of
 * the new one. The cached instance is replaced when the new form has initValues or the cached
 * form's isResetSaveForm reports a change.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace torrelio
{
    /// <summary>
    /// 各検索画面のラッパー処理を保持するクラスです。
    /// 保存画面が指定された場合、画面のキャッシュを管理します。
    /// </summary>
    public abstract class SearchUtil
    {
        /// <summary>保存画面リスト</summary>
        static Hashtable searchTable;

        /// <summary>
        /// 静的コンストラクタ
        /// </summary>
        static SearchUtil()
        {
            searchTable = null;
            
            try
            {
                // The table is static, so cached forms outlive each call and are shared by every
                // screen that calls getSearchValue.
                searchTable = new Hashtable();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 共通処理
        /// </summary>
        /// <param name="sForm"></param>
        /// <returns></returns>
        public static string getSearchValue(ISearchForm sForm)
        {
            return getSearchValue(sForm, "");
        }

        /// <summary>
        /// 共通処理
        /// </summary>
        /// <param name="sForm"></param>
        /// <param name="parentId"></param>
        /// <returns></returns>
        public static string getSearchValue(ISearchForm sForm, string parentId)
        {
            string ret = String.Empty;

            if (sForm.SaveMode)
            {
                // 保存画面の場合
                BaseSearchForm oForm = (BaseSearchForm)sForm;

                // For example, an empty parentId with a form named SearchA gives "/SearchA", and
                // the same form under another parent gets its own cache entry.
                string key = parentId + "/" + oForm.Name;
                if (searchTable.ContainsKey(key))
                {
                    BaseSearchForm bsForm = (BaseSearchForm)searchTable[key];

                    bool reset = false;
                    // initValues on the new form always forces a replacement. Otherwise the cached
                    // form compares itself with the new one to decide.
                    if (oForm.initValues != null)
                    {
                        reset = true;
                    }
                    else
                    {
                        reset = bsForm.isResetSaveForm(oForm);
                    }

                    if (reset)
                    {
                        // 設定に変化がある場合は再読み込みを行う
                        searchTable.Remove(key);
                        // The stale cached form is disposed and replaced, so the new instance is
                        // shown now and reused on later calls.
                        bsForm.Dispose();
                        searchTable.Add(key, oForm);
                    }
                    else
                    {
                        // 保存済みの画面を再利用する
                        oForm.Dispose();
                        // The new instance is disposed unused and the cached one is shown instead.
                        // Its selection is cleared so that closing without choosing does not
                        // return an earlier pick.
                        oForm = null;

                        oForm = (BaseSearchForm)searchTable[key];

                        sForm = oForm;
                        sForm.IsSelected = false;
                        sForm.SelectedValue = String.Empty;
                    }
                }
                else
                {
                    searchTable.Add(key, oForm);
                }

                // The cached form is not disposed after ShowDialog, so it stays in the table,
                // ready to be shown again.
                oForm.StartPosition = FormStartPosition.CenterParent;
                oForm.ShowDialog();

                if (sForm.IsSelected)
                {
                    ret = sForm.SelectedValue;
                }
            }
            else
            {
                ((BaseSearchForm)sForm).StartPosition = FormStartPosition.CenterParent;
                ((BaseSearchForm)sForm).ShowDialog();

                if (sForm.IsSelected)
                {
                    ret = sForm.SelectedValue;
                }
            }

            return ret;
        }
    }
}
