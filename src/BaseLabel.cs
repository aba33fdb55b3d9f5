/*
 * Label that stores a formatted display string in Text and gives back the raw value. The Value
 * setter formats through ControlUtil.getDispValue using TextKind, MaxLength and Prefix. The getter
 * reverses this through ControlUtil.getOriginalValue using TextKind and Prefix. An empty string
 * skips formatting, and in design mode a set is only logged. The other properties are plain stored
 * settings.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace torrelio {
    /// <summary>
    /// カスタムラベルクラスです。
    /// </summary>
    public class BaseLabel : System.Windows.Forms.Label, IBaseControl{

        #region ラベルの機能拡張定義
        private bool _isDynamic = false;
        /// <summary>
        /// Only used when formatting in the Value setter; the default Int32.MaxValue puts no limit
        /// on length.
        /// </summary>
        private int  _maxLength = Int32.MaxValue;
        /// <summary>
        /// FREE is the default text kind for both formatting and unformatting.
        /// </summary>
        private ControlUtil.TextKinds _textKind = ControlUtil.TextKinds.FREE;
        private String _groupId = String.Empty;
        /// <summary>
        /// Passed to both the formatting and the reverse conversion, so both directions see the
        /// same prefix.
        /// </summary>
        private String _prefix = String.Empty;

        #region プロパティ
        /// <summary>
        /// Prefix:プレフィックスを設定/取得します
        /// </summary>
        public String Prefix {
            get  {
                return this._prefix;
            }
            set  {
                this._prefix = value;
            }
        }

        /// <summary>
        /// GroupId:グループIDを設定/取得します
        /// </summary>
        public String GroupId {
            get  {
                return this._groupId;
            }
            set  {
                this._groupId = value;
            }
        }

        /// <summary>
        /// IsDynamic:動的画面かどうかを取得/設定します
        /// </summary>
        public bool IsDynamic {
            get  {
                return this._isDynamic;
            }

            set  {
                this._isDynamic = value;
            }
        }

        /// <summary>
        /// MaxLength:最大表示長を取得/設定します
        /// </summary>
        public int MaxLength {
            get  {
                return this._maxLength;
            }

            set  {
                this._maxLength = value;
            }
        }

        /// <summary>
        /// TextKind:文字種タイプを取得/設定します
        /// </summary>
        public ControlUtil.TextKinds TextKind{
            get  {
                return this._textKind;
            }

            set  {
                this._textKind = value;
            }
        }

        /// <summary>
        /// 画面に表示された値を取り出します。
        /// </summary>
        public String Value {
            get  {
                // Works on the current Text; MaxLength is not passed here.
                return ControlUtil.getOriginalValue(Text, TextKind, Prefix);
            }

            set  {
                // In the designer the value is only written to the debug output and Text stays
                // unchanged.
                if(this.DesignMode){
                    System.Diagnostics.Debug.WriteLine("BaseLabel.Value set");
                    return;
                }else if(!String.Empty.Equals(value)) {
                    Text = ControlUtil.getDispValue(value, TextKind, MaxLength, Prefix);
                }else{
                    // An empty string is written to Text as is.
                    Text = value;
                }
            }
        }
        #endregion
        #endregion

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseLabel() {
            // この呼び出しは、Windows フォーム デザイナで必要です。
            InitializeComponent();
        }

        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

    }
}
