/*
 * Two-level string store: a static globalMap shared by every instance and a localMap owned by each
 * instance. Setters overwrite any existing key, and deletes ignore missing keys. getString looks
 * in localMap first and then in globalMap, and returns String.Empty when neither has the key.
 * getVarString treats a leading "$" as a reference to a stored key and returns any other text
 * unchanged.
 */
using System;
using System.Collections;

namespace torrelio {
    /// <summary>
    /// セッション用ユーティリティクラスです。
    /// </summary>
    public class SessionUtil {
        /// <summary>
        /// Static, so a value set through setGlobal is seen by getString on every instance.
        /// </summary>
        private static Hashtable globalMap = new Hashtable();   // グローバルなセッションマップ
        private Hashtable localMap = new Hashtable();           // ローカルなセッションマップ

        /// <summary>
        /// セッションを削除します。
        /// </summary>
        /// <param name="mapInfo">セッションマップ</param>
        /// <param name="keyId">キーID</param>
        private static void deleteSessionValue(Hashtable mapInfo, String keyId){
            // Deleting a key that is not there does nothing.
            if(mapInfo.ContainsKey(keyId)){
                mapInfo.Remove(keyId);
            }
        }

        /// <summary>
        /// セッションを上書き指定します。
        /// </summary>
        /// <param name="mapInfo">セッションマップ</param>
        /// <param name="keyId">キーID</param>
        /// <param name="setValue">設定値</param>
        private static void setSessionValue(Hashtable mapInfo, String keyId, String setValue){
            // Removes first because Hashtable.Add throws on a key that already exists.
            if(mapInfo.ContainsKey(keyId)){
                mapInfo.Remove(keyId);
            }

            mapInfo.Add(keyId, setValue);
        }

        /// <summary>
        /// グローバルなセッションを上書きします。
        /// </summary>
        /// <param name="keyId">キーID</param>
        /// <param name="setValue">設定値</param>
        public static void setGlobal(String keyId, String setValue){
            setSessionValue(globalMap, keyId, setValue);
        }

        /// <summary>
        /// グローバルなセッションを取得します。
        /// </summary>
        /// <param name="keyId">キーID</param>
        /// <returns>設定値</returns>
        public static String getGlobal(String keyId){
            // A missing key yields String.Empty, not null.
            String retVal= String.Empty;
            if(globalMap.ContainsKey(keyId)){
                retVal = globalMap[keyId].ToString();
            }

            return retVal;
        }

        /// <summary>
        /// ローカルのセッションマップを返します。
        /// </summary>
        /// <returns>ローカルのセッションマップ</returns>
        public Hashtable getLocalMap(){
            // Returns the live map itself, so changes the caller makes affect later lookups.
            return localMap;
        }

        /// <summary>
        /// ローカルなセッションを上書きます。
        /// </summary>
        /// <param name="keyId">キーID</param>
        /// <param name="setValue">設定値</param>
        public void setLocal(String keyId, String setValue){
            setSessionValue(localMap, keyId, setValue);
        }

        /// <summary>
        /// ローカルなセッションを削除します。
        /// </summary>
        /// <param name="keyId">キーID</param>
        public void deleteLocal(String keyId){
            deleteSessionValue(localMap,keyId);
        }

        /// <summary>
        /// 文字列型のセッションを取得します。
        /// </summary>
        /// <param name="keyId">キーID</param>
        /// <returns>設定値</returns>
        public String getString(String keyId){
            String retVal= String.Empty;
            // Example: local "U"="a" and global "U"="b" give "a"; the global value is read only
            // when the local map lacks the key.
            if(localMap.ContainsKey(keyId)){
                retVal = localMap[keyId].ToString();
            }else if(globalMap.ContainsKey(keyId)){
                retVal = globalMap[keyId].ToString();
            }
            return retVal;
        }

        /// <summary>
        /// 文字列型のセッションを取得します。
        /// </summary>
        /// <param name="varId">変数ID</param>
        /// <returns>設定値</returns>
        public String getVarString(String varId){
            // Example: "$USER" looks up "USER", while "A$B" has no leading "$" and is returned
            // unchanged.
            if(varId.IndexOf("$") == 0){
                return getString(varId.Substring(1));
            }else{
                return varId;
            }
        }
    }
}
