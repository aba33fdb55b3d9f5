/*
 * Holds one column's settings, filled by setParams from two tables of comma-separated strings. The
 * local entry, keyed by colId, gives the mode, field id, a readonly/upper slot, a title override,
 * the global key, sort, a width override, notrim and resize. The global entry, keyed by that
 * custom name or by colId, gives the title, type, input size and an optional width. If either
 * entry is missing, a message is shown and the method returns, leaving the later fields unset.
 */
using System;
using System.Collections;

namespace torrelio {
    
    /// <summary>
    /// 検索画面・入力画面のDB登録用情報
    /// </summary>
    public class BindColumn {
        public String colId;
        public String colMode;
        public String fieldId;
        public String colType;
        public Boolean readOnly;
        public String colTitle;
        public int inputSize;
        public int viewWidth;
        public Boolean sortable;
        public Boolean upperMode;
        public Boolean resizable;
        /// <summary>
        /// Set only from the eighth local slot; the value "notrim" turns it on.
        /// </summary>
        public Boolean noTrimMode = false;

        public int strictIntSize = 0;
        public int strictDecSize = 0;

        public String colTypeCustom;

        /// <summary>
        /// コンフィグファイルの配列情報から設定を行います。
        /// </summary>
        /// <param name="colId">カラムID</param>
        /// <param name="localConf">ローカル側のコンフィグ情報</param>
        /// <param name="globalConf">グローバル側のコンフィグ情報</param>
        public void setParams(String colId, SortedList localConf, SortedList globalConf) {

            // colId is stored before the lookup, so even an early return keeps it.
            this.colId = colId;
            String v = (String)localConf[colId];

            // local側で例外定義を除外して記述しない限りは基本的に有り得ないとは思うが…
            if(v == null) {
                MessageUtil.showMessage("HMSVCOMN_99", new String[]{"local 未定義 " + colId });
                return;
            }

            // Example: "m,,readonly,Name,,sort" gives colMode "m", fieldId = colId (slot empty),
            // readOnly true, title "Name", global key = colId, sortable true; the missing slots
            // stay empty.
            String[] param = v.Split(",".ToCharArray());
            String cm = String.Empty;
            String fn = String.Empty;
            String ro = String.Empty;
            String cn = String.Empty;
            String ti = String.Empty;
            String so = String.Empty;
            String rs = String.Empty;
            String vi = String.Empty;
            String nt = String.Empty;

            if(param.Length > 0){
                cm = param[0];
            }

            if(param.Length > 1){
                fn = param[1];
            }

            if(param.Length > 2){
                // One slot feeds both readOnly ("readonly") and upperMode ("upper"), so at most
                // one of them can be true.
                ro = param[2];
            }

            if(param.Length > 3){
                ti = param[3];
            }

            if(param.Length > 4){
                cn = param[4];
            }

            if(param.Length > 5){
                so = param[5];
            }

            if(param.Length > 6){
                vi = param[6];
            }

            if(param.Length > 7){
                nt = param[7];
            }

            if(param.Length > 8) {
                rs = param[8];
            }

            this.colMode = cm;

            this.fieldId = fn;
            if(String.Empty.Equals(this.fieldId)) {
                this.fieldId = this.colId;
            }

            this.readOnly   = "readonly".Equals(ro);
            this.upperMode  = "upper".Equals(ro);
            this.sortable   = "sort".Equals(so);
            this.noTrimMode = "notrim".Equals(nt);
            // Starts from the global setting; a non-empty ninth slot overrides it, and any value
            // other than "resize" gives false.
            this.resizable  = GlobalInf.gridColumnResize;


            String customName = cn;
            if(String.Empty.Equals(customName)) {
                customName = this.colId;
            }

            String v2 = (String)globalConf[customName];

            if(v2 == null) {
                MessageUtil.showMessage("HMSVCOMN_99", new String[]{"global 未定義 " + customName });
                return;
            }
            
            // The global entry needs at least three items and a number in the third, or the
            // indexing or int.Parse throws.
            String[] param2 = v2.Split(",".ToCharArray());
            this.colTitle = param2[0];
            this.colType = param2[1];
            this.inputSize = int.Parse(param2[2]);

            if(param2.Length > 3){
                this.viewWidth = int.Parse(param2[3]);
            }

            // Local title and width override the global ones when given.
            if(!String.Empty.Equals(ti)) {
                this.colTitle = ti;
            }

            if(!String.Empty.Equals(vi)) {
                this.viewWidth = int.Parse(vi);

            }

            if(!String.Empty.Equals(rs)) {
                this.resizable = "resize".Equals(rs);
            }

            // カスタムタイプの分解
            if(!String.IsNullOrEmpty(colType)) {
                // Example: type "A.B" gives colType "A" and colTypeCustom "B"; only the first two
                // parts are kept.
                if(colType.IndexOf('.') >= 0) {
                    String[] colTypes = colType.Split(new Char[]{'.'});
                    colType = colTypes[0];
                    colTypeCustom = colTypes[1];
                }
            }
        }
    }
}
