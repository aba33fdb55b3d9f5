/*
 * OLE DB implementation of BaseDbAccess. It follows the same pattern as the Npgsql version: one
 * connection and at most one transaction kept in fields, connect before any other call, and every
 * command joined to the open transaction. Queries return Hashtable rows keyed by column name or
 * fill a DataSet, and errors are logged and rethrown.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;

namespace torrelio
{
	/// <summary>
	/// データアクセスを行うクラスです。
	/// </summary>
	public class   OleDbAccess : BaseDbAccess
	{
		// --------------- Public Methods ---------------
		#region　connect()メソッド: ＤＢ接続を行います。
		public   override  bool   connect(string   connStr,int   timeOutValue)
		{

			try
			{
				// Stored on every call. A value of 0 or more becomes the CommandTimeout of each
				// later command.
				mintTimeOut = timeOutValue;

				// An existing connection is kept, and the new connection string is not used.
				if (mclsConn == null)
				{
					mclsConn = new System.Data.OleDb.OleDbConnection();
					if (debugMode) 
						logoutput("connect string: " + connStr);
					mclsConn.ConnectionString = connStr;
					mclsConn.Open();
				}
                                
				return true;
			}
			catch (Exception e)
			{
				// Clearing the field lets the next connect start over after a failed open.
				mclsConn = null;
				logoutput(e.Message);
				throw(new System.Exception(e.Message, e));
			}
		}
		#endregion

		#region　disconnect()メソッド: ＤＢ切断を行います。
		public   override  void   disconnect()
		{
			try 
			{
				// Needs an open connection from connect. Any open transaction reference is
				// discarded without commit or rollback.
				mclsConn.Close();
				mclsConn = null;
				mclsTran = null;
				if (debugMode) 
					logoutput("disconnect");
			} 
			catch (System.Exception e) 
			{
				throw(new System.Exception(e.Message, e));
			}
		}
		#endregion

		#region　beginTran()メソッド: トランザクションを開始します。
		public   override  bool   beginTran()
		{			
			try 
			{
				// Nested calls reuse the one open transaction rather than starting another.
				if (mclsTran == null) 
				{
					mclsTran = mclsConn.BeginTransaction();
					if (debugMode) 
						logoutput("beginTran");
				}
			} 
			catch (System.Exception e) 
			{
				throw(new System.Exception(e.Message, e));
			}
			return true;
		}
		#endregion

		#region　commitTrans()メソッド: トランザクションを確定します。
		public   override  void   commitTrans()
		{

			try 
			{
				// With no open transaction this only logs.
				if (mclsTran != null) 
				{
					mclsTran.Commit();
					mclsTran = null;
				}
				if (debugMode) 
					logoutput("commitTrans");
			} 
			catch (System.Exception e) 
			{
				throw(new System.Exception(e.Message, e));
			}
		}
		#endregion

		#region　rollBackTrans()メソッド: トランザクションを中止します。
		public   override  void   rollBackTrans()
		{
			try 
			{
				if (mclsTran != null) 
				{
					mclsTran.Rollback();
					mclsTran = null;
				}
				if (debugMode) 
					logoutput("rollBackTrans");
			} 
			catch (System.Exception e) 
			{
				throw(new System.Exception(e.Message, e));
			}
		}
		#endregion

		#region　selectDb()メソッド: 指定されたＳＱＬを発行し、結果ＳＥＴを配列形式で返却します。（引数１）
		public   override ArrayList   selectDb(string sql) 
		{
			return selectDb(sql, null);
		}

		public   override ArrayList   selectDb(string sql, ArrayList colList) 
		{
			OleDbCommand cmd = null;
			OleDbDataReader dr = null;
			try 
			{
				
				if (debugMode) 
					logoutput("selectDb\n" + sql);

				cmd = new OleDbCommand();
				cmd.Connection = mclsConn;
				// Null outside a transaction, so the command runs on its own.
				cmd.Transaction = mclsTran;

				cmd.CommandText = sql;
				cmd.CommandType = CommandType.Text;
				if (mintTimeOut >= 0)
				{
					cmd.CommandTimeout = mintTimeOut;
				}

				dr = cmd.ExecuteReader();

				ArrayList arLis = new ArrayList();
				bool fstROW = true;
				// One Hashtable per row, and a later duplicate column name overwrites an earlier
				// one. Column names go into colList only from the first row, so an empty result
				// adds none.
				while (dr.Read())
				{
					Hashtable h = new Hashtable();
					for (int i=0; i <= dr.FieldCount-1; i++){
						h[dr.GetName(i)] = dr.GetValue(i);
						if (fstROW && colList != null)
						{
							colList.Add(dr.GetName(i));
						}
					}
					arLis.Add(h);
					fstROW = false;
				}
	                        
				// Nulling after the close keeps the finally block from repeating it.
				dr.Close();
				dr = null;
	                        
				cmd.Dispose();
				cmd = null;

				return arLis;

			}
			catch(System.Exception ex)
			{
				logoutput("ERROR selectDb\n" + sql + "\n" + ex.Message);
				throw ex;
			}
			finally 
			{
				if (dr != null)
					dr.Close();
				if (cmd != null)
					cmd.Dispose();
			}
	
		}
		#endregion

		#region　selectDbSet()メソッド: 指定されたＳＱＬを発行し、結果ＳＥＴをデータセットで返却します。（引数３）
		public   override  void   selectDbSet(string sql, DataSet ds ,string srcTable) 
		{
			OleDbCommand cmd = null;
			OleDbDataAdapter da = null;
			try 
			{

				if (debugMode) 
					logoutput("selectDb\n" + sql);

				cmd = new OleDbCommand();
				cmd.Connection = mclsConn;
				cmd.Transaction = mclsTran;

				cmd.CommandText = sql;
				cmd.CommandType = CommandType.Text;
				if (mintTimeOut >= 0)
				{
					cmd.CommandTimeout = mintTimeOut;
				}

				da = new OleDbDataAdapter();

				da.SelectCommand = cmd;

				// Fills, or creates, the table srcTable in the caller's DataSet.
				da.Fill(ds, srcTable);
				da.Dispose();
				da = null;

				cmd.Dispose();
				cmd = null;

				return  ;

			}
			catch(System.Exception ex)
			{
				logoutput("ERROR selectDb\n" + sql + "\n" + ex.Message);
				throw ex;
			}
			finally 
			{
				if (da != null)
					da.Dispose();
				if (cmd != null)
					cmd.Dispose();
			}
	
		}
		#endregion

		#region　execute()メソッド: 指定されたＳＱＬを発行します。（引数１）
		public override  bool   execute(string sql) 
		{
			return execute(sql, null);
		}

		#region　<<<<<< 検討用 >>>>>> execute()メソッド: インスタンス生成時に指定した接続先に対し、指定したSQLを実行します。（引数２）
		public   override bool   execute(string sql, Hashtable binParamMap) 
		{
			OleDbCommand cmd = null;
			try
			{
				try 
				{
					
					if (debugMode) 
						logoutput("execute\n" + sql);

					long cnt = 0;

					cmd = new OleDbCommand();
					cmd.Connection = mclsConn;
					cmd.Transaction = mclsTran;

					cmd.CommandText = sql;
					cmd.CommandType = CommandType.Text;
					if (mintTimeOut >= 0)
					{
						cmd.CommandTimeout = mintTimeOut;
					}

					// The affected row count is not used. Success returns true, and failure
					// throws.
					cnt = cmd.ExecuteNonQuery();
					
					cmd.Dispose();
					cmd = null;

					return true;
					}
				catch(System.Exception ex)
				{
					logoutput("ERROR execute\n" + sql + "\n" + ex.Message);
					throw ex;
				
				}
			}
			finally 
			{
				if (cmd != null)
					cmd.Dispose();
				cmd = null;
			}
		}
		#endregion
		#endregion

		private System.Data.OleDb.OleDbConnection   mclsConn = null;
		private System.Data.OleDb.OleDbTransaction   mclsTran = null;
		/// <summary>
		/// Command timeout for this instance; -1 means no value has been set.
		/// </summary>
		private int mintTimeOut = -1;

		// 2005/08/23 コンストラクタの記述を変更
		public OleDbAccess(string logPath)
			: base(logPath)
		{
		}
	}
}
