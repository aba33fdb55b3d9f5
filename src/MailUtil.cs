/*
 * Sends plain-text mail through SmtpClient. The shorter overloads fill in no authentication, no
 * attachments, no Bcc, no SSL and no CC before forwarding to the full overload. To-addresses are
 * split on ';' and CC on ';' or ',', with empty entries dropped. The body is encoded as
 * ISO-2022-JP and attachment names as UTF-8 encoded-words. The message and the client are disposed
 * after sending, even when Send throws.
 */
using System;
using System.Text;
using System.Collections;
using System.Net.Mail;
using System.Net;
using System.IO;

namespace torrelio{
	/// <summary>
	/// メール関連のユーティリティ
	/// </summary>
	public abstract class MailUtil{
		#region メール関連ユーティリティ機能
		
		/// <summary>
		/// メール送信処理
		/// </summary>
		/// <param name="smtpServer">SMTPサーバのアドレス</param>
		/// <param name="smtpPort">SMTPサーバのポート</param>
		/// <param name="fromAddress">送信者のEメールアドレス</param>
		/// <param name="toAddresses">受信者のEメールアドレス。複数の宛先を送信する場合は「;」区切りの文字列</param>
		/// <param name="subjectStr">Eメールの件名</param>
		/// <param name="bodyStr">Eメールの本文</param>
		public static void send(string smtpServer
								,int smtpPort
								,string fromAddress
								,string toAddresses
								,string subjectStr
								,string bodyStr){
			
			// Forwards empty credentials, a null attachment list, and false for both Bcc and SSL.
			send(smtpServer,smtpPort,fromAddress
				,toAddresses
				,subjectStr
				,bodyStr
				,""
				,""
				,null
				,false
				,false);

		}		
				
		/// <summary>
		/// メール送信処理
		/// </summary>
		/// <param name="smtpServer">SMTPサーバのアドレス</param>
		/// <param name="smtpPort">SMTPサーバのポート</param>
		/// <param name="fromAddress">送信者のEメールアドレス</param>
		/// <param name="toAddresses">受信者のEメールアドレス。複数の宛先を送信する場合は「;」区切りの文字列</param>
		/// <param name="subjectStr">Eメールの件名</param>
		/// <param name="bodyStr">Eメールの本文</param>
		/// <param name="authId">SMTPサーバの認証ID</param>
		/// <param name="authPass">SMTPサーバの認証パスワード</param>
		/// <param name="atchList">添付ファイルのファイルパス（フルパス）を格納している文字列配列リスト</param>
		/// <param name="fromBccFlg">送信者の自動Bcc設定のフラグ</param>
		/// <param name="sslFlg">SSLを使用する場合true</param>
		public static void send(string smtpServer
								,int smtpPort
								,string fromAddress
								,string toAddresses
								,string subjectStr
								,string bodyStr
								,string authId
								,string authPass
								,ArrayList atchList
								,bool fromBccFlg
								,bool sslFlg){
			
			// Forwards an empty CC string, which the full overload skips.
			send(smtpServer,smtpPort
				,fromAddress
				,toAddresses
				,subjectStr
				,bodyStr
				,authId
				,authPass
				,atchList
				,fromBccFlg
				,sslFlg
				,"");
		}		
		
		/// <summary>
		///  メールヘッダ形式のエンコードをします
		/// </summary>
		/// <param name="str">コードを変換する文字列</param>
		/// <param name="enc">コード情報</param>
		/// <returns></returns>
		private static string encodeMailHeader(string str, Encoding enc){
			// Produces an RFC 2047 Base64 encoded-word. For example, "a.txt" in UTF-8 becomes
			// "=?utf-8?B?YS50eHQ=?=".
			string result = System.Convert.ToBase64String(enc.GetBytes(str));
			result = String.Format("=?{0}?B?{1}?=", enc.BodyName,result);
			return result;
		}

		/// <summary>
		/// メール送信処理
		/// </summary>
		/// <param name="smtpServer">SMTPサーバのアドレス</param>
		/// <param name="smtpPort">SMTPサーバのポート</param>
		/// <param name="fromAddress">送信者のEメールアドレス</param>
		/// <param name="toAddresses">受信者のEメールアドレス。複数の宛先を送信する場合は「;」区切りの文字列</param>
		/// <param name="subjectStr">Eメールの件名</param>
		/// <param name="bodyStr">Eメールの本文</param>
		/// <param name="authId">SMTPサーバの認証ID</param>
		/// <param name="authPass">SMTPサーバの認証パスワード</param>
		/// <param name="atchList">添付ファイルのファイルパス（フルパス）を格納している文字列配列リスト</param>
		/// <param name="fromBccFlg">送信者の自動Bcc設定のフラグ</param>
		/// <param name="sslFlg">SSLを使用する場合true</param>
		/// <param name="ccAddresses">CCのメールアドレス。複数の場合は「;」または「,」区切りの文字列</param>
		public static void send(string smtpServer
								,int smtpPort
								,string fromAddress
								,string toAddresses
								,string subjectStr
								,string bodyStr
								,string authId
								,string authPass
								,ArrayList atchList
								,bool fromBccFlg
								,bool sslFlg
								,string ccAddresses){
								
			// RemoveEmptyEntries means a trailing or doubled ';' adds no blank recipient.
			string[] vAddresses = null;
			// メール送信先のアドレスによって処理を変える
			vAddresses = toAddresses.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
			// メール送信処理		
			MailMessage message = new MailMessage();
			// 送信者
			message.From = new MailAddress(fromAddress);

			// 受信者(複数人に送る場合は一人づつAddする)
			foreach( string address in vAddresses )
			{
				// MailAddress throws on a malformed entry, so a bad recipient stops the send
				// before any connection is made.
				message.To.Add( new MailAddress( address ) );
			}

			// CCが指定されている場合は、CCに追加する
			if(!string.IsNullOrEmpty(ccAddresses)){
				string[] vCc = ccAddresses.Split(new string[] { ";" , ","}, StringSplitOptions.RemoveEmptyEntries);
				foreach( string address in vCc ){
					message.CC.Add( new MailAddress( address ) );
				}
			}
		
			// 送信者もBccに追加する場合
			if(fromBccFlg){
				// The sender receives a blind copy of the same message.
				message.Bcc.Add( message.From );
			}

			// 件名
			message.Subject = subjectStr;
			//本文
			message.BodyEncoding = Encoding.GetEncoding("ISO-2022-JP");
			// The body is always sent as plain text in the ISO-2022-JP encoding set just above.
			message.IsBodyHtml = false;
			message.Body = bodyStr;

			if(atchList != null){
				foreach(string attch in atchList){
					Attachment attch_file = new Attachment(attch);
					// The displayed attachment name is replaced by its encoded-word form, so
					// non-ASCII file names survive the MIME header.
					attch_file.ContentDisposition.FileName = encodeMailHeader(Path.GetFileName(attch),System.Text.Encoding.UTF8);
					
					// 添付
					message.Attachments.Add(attch_file);
				}
			}
			
			// SMTPサーバ
			SmtpClient smtp = new SmtpClient();
		
			//１．SMTPサーバを指定する
			smtp.Host = smtpServer;
			smtp.Port = smtpPort;

			// SMTPサーバの認証情報がある場合
			if(!string.IsNullOrEmpty(authId)){
				// Explicit credentials are set only when authId is non-empty. Otherwise SmtpClient
				// keeps its default credential settings.
				smtp.UseDefaultCredentials = false;
				smtp.Credentials = new NetworkCredential(authId,authPass);
			}

			//SSLを有効にする
			if(sslFlg){
				smtp.EnableSsl = true;
			}
			//２．メール送信
			try{
				// Exceptions from Send reach the caller, and the finally block still runs.
				smtp.Send(message);
			}
			finally{
				// 添付ファイルを解放する
				message.Dispose();
				// Disposing the message also releases the attachments opened from the file paths.
				smtp.Dispose();
			}

		}


		#endregion
	}
}
