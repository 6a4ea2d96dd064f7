/*
 * Wraps a byte buffer, which a constructor fills from a copied array or a UTF-8 string, or which a
 * BinaryWriter fills. The buffer can be sliced, decoded to text, read or written through one
 * memory stream at a time, or XOR-transformed into a new instance. Getting a reader or writer
 * first calls Close. For an open writer, Close copies what was written into the buffer, so written
 * data appears only after Flush or Close. The finalizer also calls Close.
 */
using System;
using System.IO;
using System.Text;

namespace ZalneLia.Foundation {
	public class ZLData {
		private MemoryStream memst;
		private BinaryReader breader;
		private BinaryWriter bwriter;
		protected byte[] bytes;

		public ZLData () {
			bytes = null;
		}

		public ZLData (byte[] data) {
			// Copying keeps later changes to the caller's array out of this buffer.
			bytes = new byte[data.Length];
			Array.Copy (data, 0, bytes, 0, data.Length);
		}

		public ZLData (string sdata) {
			bytes = Encoding.UTF8.GetBytes (sdata);
		}

		~ZLData () {
			Release ();
		}

		public virtual void Release () {
			Close ();
		}

		public int Length {
			get {
				if (bytes != null) {
					return bytes.Length;
				}
				return 0;
			}
		}

		/// <summary>
		/// Returns exactly length bytes from location, leaving the tail zero when fewer remain:
		/// Length 10, location 8, length 5 copies 2 bytes and returns 5.
		/// </summary>
		public byte[] Bytes(int location, int length) {
			byte[] ti = new byte[length];
			int i = Length - location;
			if (i > length) {
				i = length;
			}
			if (bytes != null) {
				Array.Copy(bytes, location, ti, 0, i);
			}
			return ti;
		}

		public byte[] Bytes() {
			return Bytes (0, Length);
		}

		public string ToString (Encoding enc) {
			// A default-constructed instance has no buffer, so it decodes to null rather than an
			// empty string.
			if (bytes == null) {
				return null;
			}
			return enc.GetString (bytes, 0, bytes.Length);
		}

		public override string ToString() { 
			return ToString (Encoding.UTF8);
		}
		#region I/O
		/// <summary>
		/// バイナリリーダー取得 
		/// </summary>
		/// <returns></returns>
		public BinaryReader GetBinaryReader() {
			// Closing first commits any open writer's output into bytes before a reader is built
			// over it.
			Close ();
			if (Length <= 0) return null;
			// This stream wraps the current array, so the reader sees the buffer as it is now.
			memst = new MemoryStream(bytes);
			breader = new BinaryReader(memst);
			return breader;
		}

		/// <summary>
		/// バイナリーライター取得
		/// </summary>
		/// <param name="size"></param>
		/// <returns></returns>
		public BinaryWriter GetBinaryWriter(int size) {
			Close ();
			if (size <= 0) return null;
			// size is only the starting capacity; the stream grows past it, and bytes is unchanged
			// until Flush or Close.
			memst =  new MemoryStream(size);
			bwriter = new BinaryWriter(memst);
			return bwriter; 
		}

		public void Flush() {
			if (bwriter != null) {
				bwriter.Flush();
				// Replaces the buffer with everything written so far while keeping the writer
				// open.
				bytes = memst.ToArray();
			}
		}

		/// <summary>
		/// I/Oクローズ処理
		/// </summary>
		public void Close() {
			try {
				if (breader != null) {
					breader.Close();
					breader = null;
				}
				if (bwriter != null) {
					bwriter.Flush();
					bytes = memst.ToArray();
					bwriter.Close();
					bwriter = null;
				}
				if (memst != null) {
					memst.Close ();
					memst = null;
				}
			}
			catch (System.Exception ex) {
				Debug.Log ("ZLData.Close()" + ex.ToString());
			}
		}
		#endregion

		/// <summary>
		/// データ配列を簡易暗号化／複合化処理する
		/// </summary>
		/// <param name="magicNo">暗号キー</param>
		/// <param name="encsize">変換サイズ</param>
		public ZLData EncodeXOR(int magicNo, int encsize) {
			// Returns a new instance and leaves this one unchanged. The key is magicNo's four
			// bytes, lowest first, and each key byte goes up by one after use, so byte i is XORed
			// with key[i % 4] + i / 4 (mod 256). For magicNo 0x01020304, byte 0 uses 0x04 and byte
			// 4 uses 0x05. Running it again with the same arguments restores the data.
			int i;
			int j;
			int datasize = this.Length;
			if (datasize <= 0) {
				return null;
			}
			byte[] data = new byte[datasize];
			Array.Copy (bytes, 0, data, 0, datasize);
			byte[] xorbuf = new byte[4];
			xorbuf [0] = (byte)(magicNo & 0xff);
			xorbuf [1] = (byte)((magicNo >> 8) & 0xff);
			xorbuf [2] = (byte)((magicNo >> 16) & 0xff);
			xorbuf [3] = (byte)((magicNo >> 24) & 0xff);
			// Zero, negative or oversized encsize transforms the whole buffer; bytes past encsize
			// are copied unchanged.
			if (encsize <= 0 || encsize > datasize) {
				encsize = datasize;
			}
			byte buf;
			for (i = 0; i < encsize; i++) {
				j = i & 3;
				buf = (byte)((data [i] ^ xorbuf [j]) & 0xff);
				data [i] = buf; 
				xorbuf [j] = (byte)((xorbuf [j] + 1) & 0xff); 
			}
			ZLData retData = new ZLData(data);
			data = null;
			return retData;
		}

		public ZLData EncodeXOR(int magicNo) {
			return EncodeXOR (magicNo, 0);
		}
	}
}
