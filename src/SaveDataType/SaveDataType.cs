/*
 * Persists small game-state collections to PlayerPrefs through MD5Prefs, which stores each value,
 * encrypted by AES256Cipher, under the hex MD5 of its key. boolMatrix keeps a 2D grid of flags and
 * rewrites its full list of true cells after each real change. stringSingleList keeps an ordered
 * list of distinct strings and rewrites it on each add or remove. Both start empty, so load must
 * be called to bring stored data back, and delete clears memory and the stored key together.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

namespace SaveDataType
{
	public class boolMatrix {

		private bool[,] _data;
		private string _key = string.Empty;
		/// <summary>
		/// Mirror of the last string saved or loaded, in the same row_col format.
		/// </summary>
		private string trueList = string.Empty;

		public boolMatrix(string key,int row, int col){
			
			_key = key;
			_data = new bool[row, col];
		}

		public bool this[int row, int col]
		{
			get{return _data[row, col];}
			set 
			{
				// Writes only when the value actually changes, so setting a cell to its current
				// value causes no serialization or PlayerPrefs write.
				if(_data[row, col] != value)
				{
					_data[row, col] = value; 
					save(row, col);
				}
			}
		}

		private void save(int row,int col){

			// Rebuilds the whole list each time: true cells at (0,2) and (1,0) become "0_2*1_0",
			// and an all-false grid stores an empty string.
			StringBuilder sb = new StringBuilder();

			for(int i = 0; i < _data.GetLength(0); i++)
			{
				for(int j = 0; j < _data.GetLength(1); j++)
				{
					if(!_data[i,j])
						continue;

					if(sb.Length > 0)
						sb.Append("*");

					sb.Append(i);
					sb.Append("_");
					sb.Append(j);
				}
			}
			
			trueList = sb.ToString();
			
			MD5Prefs.mSetString(_key,trueList);
		}
		
		public void load(){
			
			clear();

			if( MD5Prefs.mHasKey(_key)){
				string tmpList = trueList= MD5Prefs.mGetString(_key);
				string[] sArr;
				// An empty stored string means no true cells; every other entry is split into row
				// and column, which must lie inside the current dimensions or the indexer throws.
				if(tmpList != string.Empty){
					
					foreach(string s in tmpList.Split('*')){
						sArr = s.Split('_');
						
						_data[int.Parse(sArr[0]),int.Parse(sArr[1])] = true;
					}
				}
			}
		}

		/// <summary>
		/// Resets memory only; the stored value stays until the next save or delete.
		/// </summary>
		public void clear(){

			for(int i = 0; i < _data.GetLength(0);i++)
			{
				for(int j = 0; j < _data.GetLength(1); j++)
				{
					_data[i,j] = false;	
				}	
			}

			trueList = string.Empty;
		}

		public void delete(){
			clear();
			MD5Prefs.mDeleteKey(_key);	
		}

		public int getLength(int dimension)
		{
			return _data.GetLength(dimension);
		}
	}

	public class stringSingleList
	{
		private System.Collections.Generic.List<string> _data;
		
		private string _key = string.Empty;

		public stringSingleList(string key)
		{
			_key = key;
			_data = new System.Collections.Generic.List<string>();
		}

		public void addItem(string item)
		{
			// Duplicates are ignored, so each string appears at most once.
			if(!ContainsItem(item))
			{
				_data.Add(item);
				saveList();
			}
		}

		public void RemoveItem(string item)
		{
			if(ContainsItem(item))
			{
				_data.Remove(item);
				saveList();
			}

		}

		public bool ContainsItem(string item)
		{
			return _data.Contains(item);
		}

		public void delete()
		{
			_data.Clear();
			MD5Prefs.mDeleteKey(_key);	
		}

		public void load(){
			
			_data.Clear();
			
			if( MD5Prefs.mHasKey(_key)){
				string tmpList = MD5Prefs.mGetString(_key);
				
				if(tmpList != string.Empty){
					
					string[] strArr = tmpList.Split('*');
					
					for(int i = 0; i < strArr.Length; i++)
						_data.Add(strArr[i]);
				}
			}
			
		}
		
		/// <summary>
		/// Joins items with "*" and no trailing separator, e.g. [a, b] becomes "a*b"; an empty list
		/// stores an empty string, which load reads back as an empty list.
		/// </summary>
		private void saveList(){
			
			StringBuilder sb = new StringBuilder();
			
			for(int i = 0; i < _data.Count; i ++){
				
				sb.Append(_data[i]);
				
				if(i < _data.Count -1 )
					sb.Append("*");
				
			}
			
			MD5Prefs.mSetString(_key,sb.ToString());
		}
	}
	
	public class MD5Prefs : MonoBehaviour
		{
			private static string MD5HashFunc( string str )
			{
				StringBuilder sb = new StringBuilder();
				
				// The PlayerPrefs key is the 32-character uppercase hex digest of the key's ASCII
				// bytes, so the same logical key always maps to the same stored key.
				byte[] bytes =	Encoding.ASCII.GetBytes(str);
				
				byte[] hashBytes = new MD5CryptoServiceProvider().ComputeHash(bytes);
				
				for (int i = 0; i < hashBytes.Length; i++)
				{
					// "x2" 를 사용하면 바이트수에 맞춰 결과를 만들어 준다.
					sb.Append(hashBytes[i].ToString("X2"));
				}
				
				return sb.ToString();
			}
	
			public static void mSetString( string key, string value )
			{
				string md5Key = MD5HashFunc(key);

				string res = AES256Cipher.AES_encrypt(value);

				PlayerPrefs.SetString(md5Key, res);
			}
	
			public static string mGetString( string key )
			{
				string md5Key = MD5HashFunc(key);
				
				string res = PlayerPrefs.GetString(md5Key);

				string str = AES256Cipher.AES_decrypt(res);

				return str;
			}
	
			public static void mSetInt( string key, int value )
			{
			
				string md5Key = MD5HashFunc(key);

				string res = AES256Cipher.AES_encrypt(value.ToString());
				
				PlayerPrefs.SetString(md5Key, res);
				

			}
	
			/// <summary>
			/// mGetInt and mGetFloat do not check mHasKey; parsing throws if the decrypted text is
			/// not a number.
			/// </summary>
			public static int mGetInt( string key )
			{
				string md5Key = MD5HashFunc(key);
				
				string res = PlayerPrefs.GetString(md5Key);

				int val = int.Parse(AES256Cipher.AES_decrypt(res));

				return val;
			}
	
			public static void mSetFloat( string key, float value )
			{
				string md5Key = MD5HashFunc(key);

				string res = AES256Cipher.AES_encrypt(value.ToString());
				
				PlayerPrefs.SetString(md5Key, res);
				
			}

			public static float mGetFloat( string key )
			{
				string md5Key = MD5HashFunc(key);
				
				string res = PlayerPrefs.GetString(md5Key);

				float val = float.Parse(AES256Cipher.AES_decrypt(res));

				return val;
			}
	
			public static bool mHasKey( string key )
			{
				string md5Key = MD5HashFunc( key );

				bool res = PlayerPrefs.HasKey( md5Key );

				return res;
			}
	
			public static void mDeleteKey( string key )
			{
				string md5Key = MD5HashFunc( key );
				
				PlayerPrefs.DeleteKey( md5Key );

			}
		}
}
