using System;
using System.Text;
using SimpleJson;

namespace pomeloUnityClient{
	public class Protocol{

		private const int HEADER = 5; //int 4 + byte 1

		//converting message and route to the net
		public static string encode(int id, string route, JsonObject data){
			// The length has to fit in the single length byte written below.
			if (route.Length > 255) {
				throw new System.ArgumentException("route maxlength is overflow");
			}
			var buffer = new byte[HEADER + route.Length];
			var index = 0;

			// The id is written big-endian, so 258 becomes the bytes 0, 0, 1, 2.
			buffer[index++] = Convert.ToByte((id >> 24) & 0xFF);
			buffer[index++] = Convert.ToByte((id >> 16) & 0xFF);
			buffer[index++] = Convert.ToByte((id >> 8) & 0xFF);
			buffer[index++] = Convert.ToByte(id & 0xFF);

			buffer[index++] = Convert.ToByte(route.Length & 0xff);
			char[] dataChar = route.ToCharArray();
			for (int i = 0, len = dataChar.Length; i<len; i++) {
				// Convert.ToByte throws for any char above 255.
				buffer[index++] = Convert.ToByte(dataChar[i]);
			}

			string result = string.Empty;
			try{
				// Latin-1 maps each byte to the char of the same value, so every header byte survives.
				result = Encoding.GetEncoding("ISO-8859-1").GetString(buffer);
			}catch(Exception e){
				System.Console.WriteLine(string.Format("Error in new Encoding.GetString:{0}", e.Message));
			} 
			return result + data.ToString();
		}
	}
}
