using System;


namespace Garribex.MilliKModbus
{

	/// <summary>
	/// The CRC-16 of the Modbus RTU frame (initial value 0xFFFF, reflected polynomial 0xA001).
	/// </summary>
	public static class Crc16
	{
		/// <summary>
		/// Calculates the CRC of length bytes of data starting at offset.
		/// </summary>
		public static ushort CalculateCRC16(byte[] data, int offset, int length)
		{
			ushort crc = 0xFFFF;

			for (int index = offset; index < offset + length; index++)
			{
				crc ^= data[index];
				for (int bit = 0; bit < 8; bit++)
				{
					crc = (ushort)((crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1);
				}
			}

			return crc;
		}
	}
}
