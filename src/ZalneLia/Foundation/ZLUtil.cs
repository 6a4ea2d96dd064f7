/*
 * Static helpers that load Resources into ZLData, and read, write or delete files and create
 * folders under Application.dataPath. Other helpers handle strings and measure rendered text size.
 * Most I/O errors are caught and logged, and the helper then returns null or false.
 */
using System;
using System.IO;
using UnityEngine;

namespace ZalneLia.Foundation {
	/// <summary>
	/// ユーティリテイ集ライブラリ
	/// </summary>
	public class ZLUtil {
/////////////////////////////////////////////////////////////
		// static method
		/// <summary>
		/// リソースからファイルを読み込む
		/// </summary>
		/// <returns>ByteArray結果</returns>
		/// <param name="filename">ファイル名</param>
		public static ZLData ReadRes(string filename) {
			ZLData retdata = null;
			try {
				// A missing resource gives a null TextAsset, so reading bytes throws and the catch
				// turns it into null.
				retdata = new ZLData(Resources.Load<TextAsset>(filename).bytes);
			}
			catch (System.Exception ex) {
				Debug.Log("Util.ReadRes:" + ex.ToString());
				return null;
			}
			return retdata;
		}

		public static string GetResFileName(string filepath) {
			string retStr = NullToStr (filepath);
			// "a/b/c" gives "c"; a path with no slash is returned whole, and null gives "".
			int p = retStr.LastIndexOf ("/");
			if (p >= 0) {
				retStr = retStr.Substring (p + 1);
			}
			return retStr;
		}

		public static bool IsExistFileInRes(string filename) {
			try {
				// Loads any asset type, so a non-text asset at that path also counts as present.
				if (Resources.Load (filename) == null) {
					return false;
				}
				return true;
			}
			catch (System.Exception ex) {
				Debug.Log("Util.IsExistFileInRes:" + ex.ToString());
			}
			return false;
		}
/////////////////////////////////////////////////////////////

		public static string dataPath {
			get {
				string path = Application.dataPath;
				// Ensures one trailing slash so a relative name can be appended directly.
				if (!path.EndsWith ("/")) {
					path = path + "/";
				}
				return path;
			}
		}
			
		public static bool DeleteFile (string filename) {
			string combPath = dataPath + filename;
			if (File.Exists (combPath)) {
				File.Delete (combPath);
				return true;
			}
			return false;
		}

		public static bool IsExistFileInDataPath (string filename) {
			return File.Exists (dataPath + filename);
		}

		public static void CreateDirectory (string directoryName) {
			try {
				// Creates missing parent folders too and does nothing when the folder already
				// exists.
				Directory.CreateDirectory (dataPath + directoryName);
			} catch (Exception ex) {
				Debug.LogError ("ZLUtil Create DirectoryFailed:\n" + ex.ToString ());
			}
		}

		/// <summary>
		/// ファイルを読み込む
		/// </summary>
		/// <returns>ByteArray結果</returns>
		/// <param name="filename">ファイル名</param>
		public static ZLData ReadFile(string filename) {
			ZLData retdata = null;
			byte[] data = null;
			try {
				string fullPath = string.Copy(filename);
				// A name that already contains dataPath anywhere is used as given; any other name
				// is taken relative to dataPath.
				if (fullPath.IndexOf (dataPath) < 0) {
					fullPath = dataPath + filename;
				}
				if (File.Exists (fullPath)) {
					using (FileStream fs = new FileStream(fullPath, FileMode.Open)) {
						int retlen = (int)fs.Length;
						// An empty file leaves retdata null, so empty and missing files both
						// return null.
						if (retlen > 0) {
							data = new byte[retlen];
							int readlen;
							int pos = 0;
							// Read may return fewer bytes than asked, so the loop advances pos and
							// keeps reading until the whole length is filled.
							while (retlen > 0) {
								readlen = fs.Read(data, pos, retlen);
								pos += readlen;
								retlen -= readlen;
							}
							retdata = new ZLData(data);
						}
					}
				}
			}
			catch (System.Exception ex) {
				Debug.Log("Util.readFile" + ex.ToString());
				return null;
			}
			return retdata;
		}

		/// <summary>
		/// ファイルに保存
		/// </summary>
		/// <param name="filename">ファイル名</param>
		/// <param name="data">保存実体</param>
		public static bool WriteFile(string filename, ZLData data) {
			try {
				string fullPath = string.Copy(filename);
				if (fullPath.IndexOf (dataPath) < 0) {
					fullPath = dataPath + filename;
				}
				// FileMode.Create replaces an existing file's contents; a null data throws here
				// and is reported as false.
				using (FileStream fs = new FileStream(fullPath, FileMode.Create)) {
					fs.Write(data.Bytes(), 0, data.Length);
				}
			}
			catch (System.Exception ex) {
				Debug.Log("Util.writeFile" + ex.ToString());
				return false;
			}
			return true;
		}

		/// <summary>
		/// nullを空文字列に変換
		/// </summary>
		/// <returns>変換した文字列</returns>
		/// <param name="str">文字列</param>
		public static string NullToStr(string str) {
			if (str == null) {
				return "";
			}
			return str;
		}

		/// <summary>
		/// 文字コピー ※null対応
		/// </summary>
		/// <param name="str">文字列</param>
		public static string CopyStr(string str) {
			if (str == null) {
				return null;
			}
			// string.Copy returns a new string instance rather than the same reference.
			return string.Copy(str);
		}

		/// <summary>
		/// 文字列中の出現回数取得
		/// </summary>
		/// <returns>出現回数</returns>
		/// <param name="str">文字列</param>
		/// <param name="countstr">検索文字列</param>
		public static int CountInString(string str, string countstr) {
			// The characters removed, divided by countstr's length: "abab" with "ab" gives 2. An
			// empty countstr makes Replace throw.
			return (str.Length - str.Replace(countstr, "").Length) / countstr.Length;
		}

		/// <summary>
		/// 文字列を描画したときのサイズを計算する
		/// </summary>
		/// <param name="text"></param>
		/// <param name="font">Font.</param>
		/// <param name="fontSize">Font size.</param>
		/// <param name="fontStyle">Font style.</param>
		public static Vector2 CalcTextSize(string text, Font font, int fontSize, FontStyle fontStyle) {
			//テクスチャにフォントが保存されていない場合、テクスチャに保存させることで、文字の大きさが計れるようになる。
			font.RequestCharactersInTexture(text, fontSize, fontStyle);
			string[] lines = text.Split(new char[] { '\n' });
			var width = 0f;
			var height = 0f;
			foreach (var x in lines) {
				var w = 0f;
				var h = 0f;
				foreach (var c in x.ToCharArray()) {
					CharacterInfo characterInfo;
					// Uses the same size and style that were requested into the font texture
					// above, so the glyph metrics are filled in.
					font.GetCharacterInfo(c, out characterInfo, fontSize, fontStyle);
					w += characterInfo.glyphWidth;//対象のフォントで文字「c」を表示するのに必要な小数値の幅を計算
					if (characterInfo.glyphHeight > h) {
						h = characterInfo.glyphHeight;//対象のフォントで文字「c」を表示するのに必要な小数値の高さを計算
					}
				}
				if (w > width) {
					width = w;
				}
				// An empty line has no glyphs and adds zero height.
				height += h;
			}
			return new Vector2(width, height);
		}
	}
}
