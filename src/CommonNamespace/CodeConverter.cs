namespace CommonNamespace
{
	internal class CodeConverter
	{
		/// <summary>
		/// Возвращает значение полубайта (0-15) из его кода в ASCII
		/// </summary>
		public static byte ascii_bin(byte par)
		{
			// Letters 'A'-'F' and 'a'-'f' get 9 added before masking, so 'B' 0x42 becomes 0x4B,
			// giving 11.
			if (((par & 240) == 64) || ((par & 240) == 96)) //если код ascii представлен в виде:0100XXXXb или 0110XXXXb 
			{
				par += 9;
			}
			par &= 15;																		//возвращаем только полубайт
			return par;
		}

		/// <summary>
		/// Возвращает код ASCII полубайта (0-15)
		/// </summary>
		public static byte bin_ascii(byte par)
		{
			// Letters come out upper case: 12 gives (12-9)|64 = 0x43, 'C'.
			if (par > 9)
				par = (byte)(((par - 9) | 64));
			else
				par = (byte)(par | 48);

			return par;
		}

		/// <summary>
		/// Конвертирует два ASCII байта в один бинарный
		/// </summary>
		public static void AsciiByteToBinByte(byte[] srcBuf, int srcOffset, byte[] destBuf, int destOffset)
		{
			int i = 0;
			byte[] b1 = new byte[2];
			for (i = 0; i < 2; i++)
			{
				b1[i] = ascii_bin( srcBuf[srcOffset + i]);
			}
			// The first character is the high nibble, so "3F" gives 0x3F.
			destBuf[destOffset] = (byte)(b1[0] << 4 | b1[1]);
		}

		/// <summary>
		/// Конвертирует один бинарный байт в два ASCII байта
		/// </summary>
		public static void BinByteToAsciiByte(byte[] srcBuf, int srcOffset, byte[] destBuf, int destOffset)
		{
			int i = 0;
			byte[] b = { 4, 0 };
			for (i = 0; i < 2; i++)
			{
				destBuf[destOffset + i] = bin_ascii((byte)((srcBuf[srcOffset] >> b[i]) & 15));
			}
		}

		/// <summary>
		/// Конвертирует один бинарный байт в BCD байт
		/// </summary>
		public static byte BinByteToBcdByte(byte Src)
		{
			// This is valid for 0-99 only; 42 gives 0x42.
			return (byte)((Src / 10) << 4 | (Src % 10));
		}

		/// <summary>
		/// Конвертирует один BCD байт в бинарный байт
		/// </summary>
		public static byte BcdByteToBinByte(byte Src)
		{
			// Nibbles above 9 are not rejected, so 0x1A gives 20.
			return (byte)(((Src >> 4) * 10) + (Src & 15));
		}

	}
}
