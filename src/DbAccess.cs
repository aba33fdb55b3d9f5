/*
 * PostgreSQL implementation of BaseDbAccess built on Npgsql. It holds one connection and at most
 * one transaction in fields. connect must come first, and every command is attached to the open
 * transaction, if there is one, so all statements between beginTran and commitTrans or
 * rollBackTrans share it. Queries return either a list of Hashtables keyed by column name or rows
 * filled into a DataSet. Failures are logged and rethrown.
 */
using System;
using System.Collections;
using System.Data;
using Npgsql;

namespace torrelio
{
	/// <summary>
	/// データアクセスを行うクラスです。
	/// </summary>
	public class   DbAccess : BaseDbAccess
	{
		// --------------- Public Methods ---------------
		#region　connect()メソッド: ＤＢ接続を行います。
                public override   bool   connect(string   connStr,int   timeOutValue)
		{

			try
			{
				// The timeout is stored even when already connected. A value of 0 or more is
				// applied to every later command, and -1 leaves the Npgsql default.
				this.mintTimeOut = timeOutValue;

				// A second connect on an open instance does nothing, and its connection string is
				// not used.
				if (this.mclsConn == null)
				{
					this.mclsConn = new NpgsqlConnection();
					if (debugMode) 
						logoutput("connect string: " + connStr);
					this.mclsConn.ConnectionString = connStr;
					this.mclsConn.Open();
				}
                                
				return true;
			}
			catch (Exception e)
			{
				// The connection is cleared on failure, so a later connect builds a new one.
				this.mclsConn = null;
				logoutput(e.Message);
				throw(new System.Exception(e.Message, e));
			}
		}
		#endregion

		#region　disconnect()メソッド: ＤＢ切断を行います。
                public override   void   disconnect()
		{
			try 
			{
				// Requires a prior successful connect. The transaction reference is dropped
				// without commit or rollback.
				this.mclsConn.Close();
				this.mclsConn = null;
				this.mclsTran = null;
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
                public override   bool   beginTran()
		{			
			try 
			{
				// Only one transaction is kept, so repeated beginTran calls reuse the open one.
				if (this.mclsTran == null) 
				{
					this.mclsTran = this.mclsConn.BeginTransaction();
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
                public override   void   commitTrans()
		{

			try 
			{
				// Without an open transaction this only logs, so commitTrans and rollBackTrans are
				// safe to call in any state.
				if (this.mclsTran != null) 
				{
					this.mclsTran.Commit();
					this.mclsTran = null;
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
                public override   void   rollBackTrans()
		{
			try 
			{
				if (this.mclsTran != null) 
				{
					this.mclsTran.Rollback();
					this.mclsTran = null;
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
                public override   ArrayList   selectDb(string sql) 
		{
			return selectDb(sql, null);
		}

                public override   ArrayList   selectDb(string sql, ArrayList colList) 
		{
			NpgsqlCommand cmd = null;
			NpgsqlDataReader dr = null;
			try 
			{
				
				if (debugMode) 
					logoutput("selectDb\n" + sql);

				cmd = new NpgsqlCommand();
				cmd.Connection = this.mclsConn;
				// With no open transaction this is null, and the statement runs outside any
				// transaction.
				cmd.Transaction = this.mclsTran;

				cmd.CommandText = sql;
				cmd.CommandType = CommandType.Text;
				if (this.mintTimeOut >= 0)
				{
					cmd.CommandTimeout = this.mintTimeOut;
				}

				dr = cmd.ExecuteReader();

				ArrayList arLis = new ArrayList();
				bool fstROW = true;
				// Each row becomes a new Hashtable of column name to value. If two columns share a
				// name, the later one overwrites the earlier. colList is filled only on the first
				// row, so an empty result leaves it unchanged.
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
	                        
				// Closing here and nulling the references stops the finally block from closing the
				// reader and disposing the command a second time.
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
                public override   void   selectDbSet(string sql, DataSet ds ,string srcTable) 
		{
			NpgsqlCommand cmd = null;
			NpgsqlDataAdapter da = null;
			try 
			{

				if (debugMode) 
					logoutput("selectDb\n" + sql);

				cmd = new NpgsqlCommand();
				cmd.Connection = this.mclsConn;
				cmd.Transaction = this.mclsTran;

				cmd.CommandText = sql;
				cmd.CommandType = CommandType.Text;
				if (this.mintTimeOut >= 0)
				{
					cmd.CommandTimeout = this.mintTimeOut;
				}
	                        

				da = new NpgsqlDataAdapter();

				da.SelectCommand = cmd;

				// Rows are added to the table srcTable in ds, which is created if absent.
				da.Fill(ds, srcTable);
				da.Dispose();
				da = null;

				cmd.Dispose();
				cmd = null;

				return ;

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
                public override bool   execute(string sql) 
		{
			return execute(sql, null);
		}

		#region　<<<<<< 検討用 >>>>>> execute()メソッド: インスタンス生成時に指定した接続先に対し、指定したSQLを実行します。（引数２）
				/// <summary>
				/// Each binParamMap entry is bound as a Binary parameter named by its key. The
				/// values must be byte arrays, or the cast throws before the statement runs.
				/// </summary>
				public override   bool   execute(string sql, Hashtable binParamMap) 
		{
			NpgsqlCommand cmd = null;
			try
			{
				try 
				{
					
					if (debugMode) 
						logoutput("execute\n" + sql);

					long cnt = 0;

					cmd = new NpgsqlCommand();
					cmd.Connection = this.mclsConn;
					cmd.Transaction = this.mclsTran;

					cmd.CommandText = sql;
					cmd.CommandType = CommandType.Text;
					if (this.mintTimeOut >= 0)
					{
						cmd.CommandTimeout = this.mintTimeOut;
					}
					
					// パラメータが指定されていたら、変数をバインドします
					if (binParamMap != null) 
					{
						foreach (DictionaryEntry ent in binParamMap) 
						{
							string key = (string) ent.Key;
							byte[] buf = (byte[]) ent.Value;
							NpgsqlParameter param = new NpgsqlParameter(key, DbType.Binary);
							param.Value = buf;
							cmd.Parameters.Add(param);
						}
					}

					// The affected row count is not used. Success always returns true, and a
					// failure throws instead of returning false.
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

		private NpgsqlConnection   mclsConn = null;
		private NpgsqlTransaction   mclsTran = null;

		/// <summary>
		/// Command timeout for this instance, set by connect; -1 means none was given.
		/// </summary>
		private int mintTimeOut = -1;

		// 2005/08/23 コンストラクタの記述を変更
		public DbAccess(string logPath)
			: base(logPath)
		{
		}

	}
}
