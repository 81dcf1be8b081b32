using System;
using System.Text;


namespace Garribex.MilliKModbus
{

	/// <summary>
	/// Represents the data that is transmitted throught the serial line.
	/// </summary>
	public class SerialLinePdu : Pdu
	{
		#region Enums

		/// <summary>
		/// The transmission modes supported by the serial line protocol.
		/// </summary>
		public enum TransmissionMode : int { RTU, ASCII }

		#endregion

		#region Fields

		/// <summary>
		/// Defines the byte to be used in a broadcast.
		/// </summary>
		public static byte BroadcastAddress;

		/// <summary>
		/// Represents the address of the destination or source station in a transmission.
		/// </summary>
		protected byte address;

		/// <summary>
		/// The transmission mode to use when generating the data to transmit.
		/// </summary>
		protected TransmissionMode mode;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new empty SerialLinePdu.
		/// </summary>
		public SerialLinePdu()
		{ }

		/// <summary>
		/// Creates a SerialLinePdu with the given station address.
		/// </summary>
		/// <param name="address">Station address.</param>
		public SerialLinePdu(byte address)
		{
			this.address = address;
		}

		/// <summary>
		/// Creates a new SerialLinePdu with the given address and function code.
		/// </summary>
		/// <param name="address">Station address.</param>
		/// <param name="functionCode">The function code of the PDU.</param>
		public SerialLinePdu(byte address, byte functionCode)
		{
			this.address = address;
			this.functionCode = functionCode;
		}

		/// <summary>
		/// Generates the Serial Line PDU using the supplied device address, function code, data and mode.
		/// </summary>
		/// <param name="address">The serial line device address.</param>
		/// <param name="functionCode">The function code of the PDU.</param>
		/// <param name="data">The data of the PDU.</param>
		/// <param name="mode">The transmission mode in which to transmit.</param>
		public SerialLinePdu(byte address, byte functionCode, byte[] data, TransmissionMode mode)
		{
			this.address = address;
			this.functionCode = functionCode;
			this.data = data;
			this.mode = mode;
		}

		/// <summary>
		/// Generates the Serial Line PDU using the supplied device address, PDU, and mode.
		/// </summary>
		/// <param name="address">The serial line device address.</param>
		/// <param name="pdu">The PDU to be transmitted.</param>
		/// <param name="mode">The transmission mode in which to transmit.</param>
		public SerialLinePdu(byte address, Pdu pdu, TransmissionMode mode)
		{
			this.address = address;
			functionCode = pdu.FunctionCode;
			data = pdu.Data;
			this.mode = mode;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets/sets the destination or source station address.
		/// </summary>
		public byte Address
		{
			get { return address; }
			set { address = value; }
		}

		/// <summary>
		/// Gets/sets the transmission mode for the PDU to be sent.
		/// </summary>
		public TransmissionMode Mode
		{
			get { return mode; }
			set { mode = value; }
		}
		#endregion

		#region Methods

		/// <summary>
		/// Returns a byte array representation of all information in the PDU packaged in 
		/// the appropriate manner for transmission.
		/// </summary>
		/// <returns>Returns a byte array representation of all information in the PDU.</returns>
		public override byte[] GetPduBytes()
		{
			byte[] pdu = base.GetPduBytes();
			byte[] pduBytes;

			switch (mode)
			{
				case TransmissionMode.RTU:
					// RTU frame is the address byte, then the function code and data, then a
					// two-byte CRC, so it is three bytes longer than the PDU.
					pduBytes = new byte[pdu.Length + 3];
					pduBytes[0] = address;
					Array.Copy(pdu, 0, pduBytes, 1, pdu.Length);

					// Calculate CRC16
					ushort checksum = Crc16.CalculateCRC16(pduBytes, 0, pduBytes.Length - 2);
					// CRC goes low byte first, and Parse reads it back in that same order.
					pduBytes[pduBytes.Length - 2] = (byte)checksum;
					pduBytes[pduBytes.Length - 1] = (byte)(checksum >> 8);

					return pduBytes;

				case TransmissionMode.ASCII:
					// The function code and data are taken from the fields directly here, not from
					// the base PDU bytes as in RTU.
					string pduString = String.Format(":{0:X2}{1:X2}", address, functionCode);

					// Append data in ASCII Hex format
					foreach (byte b in data)
						pduString += String.Format("{0:X2}", b);

					// Calculate LRC and append (LRC begins at address by standard but
					// starting at byte 1 (skipping ':') has no effect due to the 
					// twos complement in the LRC calculation.
					ASCIIEncoding ascii = new ASCIIEncoding();
					byte lrc = Lrc.CalculateLrc(ascii.GetBytes(pduString));
					// The LRC is written as two hex digits followed by CR LF, as ASCII framing
					// requires.
					pduString += String.Format("{0:X2}\r\n", lrc);

					return ascii.GetBytes(pduString);

				default:
					return null;
			}
		}

		/// <summary>
		/// This function will attempt to parse the supplied data array into a 
		/// SerialLinePdu using the supplied transmission mode.  An exception will 
		/// be thrown if the method fails to parse the supplied data.
		/// </summary>
		/// <param name="data">A byte[] that contains the data to parse.</param>
		/// <param name="mode">The transmission mode in which the supplied data 
		///		is encoded.</param>
		/// <returns></returns>
		public static SerialLinePdu Parse(byte[] data, TransmissionMode mode)
		{
			ushort checksum;
			int checksumValue;
			SerialLinePdu pdu;
			ASCIIEncoding ascii;
			string buffer;
			byte lrcValue;

			switch (mode)
			{
				case TransmissionMode.RTU:
					if (data.Length < 4)
						throw (new Exception("The data packet has an incorrect size"));

					// Check CRC16 to make sure packet is valid
					checksum = Crc16.CalculateCRC16(data, 0, data.Length - 2);
					// Rebuilds the received CRC from its low-byte-first layout to compare it with
					// the computed one.
					checksumValue = (data[data.Length - 1] << 8) + data[data.Length - 2];
					if (checksum != checksumValue)
						throw (new Exception("The CRC checksums do not match"));

					pdu = new SerialLinePdu(data[0], data[1]);

					// For read functions 1 to 4 the third byte is a byte count and the data
					// follows it; for any other function everything between the function code and
					// the CRC is data.
					if (data[1] == 0x01 || data[1] == 0x02 || data[1] == 0x03 || data[1] == 0x04)
					{
						pdu.data = new byte[data[2]];
						Array.Copy(data, 3, pdu.data, 0, data[2]);
					}
					else
					{
						pdu.data = new byte[data.Length - 4];
						Array.Copy(data, 2, pdu.data, 0, pdu.data.Length);
					}

					return pdu;

				case TransmissionMode.ASCII:
					if (data.Length < 9)
						throw (new Exception("The data packet has an incorrect size"));
					// 58 is the ':' start character of an ASCII frame.
					if (data[0] != 58)
						throw (new Exception("Incorrect start character"));

					ascii = new ASCIIEncoding();

					buffer = new string(ascii.GetChars(data));

					// Get the LRC value and check it...
					lrcValue = byte.Parse(buffer.Substring(buffer.Length - 4, 2),
						System.Globalization.NumberStyles.HexNumber);
					// The LRC covers the hex text between ':' and the LRC itself.
					if (lrcValue != Lrc.CalculateLrc(data, 1, data.Length - 5))
						throw (new Exception("The LRC checksums do not match"));

					// Allocate the new SerialLinePdu and fill it in...
					pdu = new SerialLinePdu();
					int position = 1;

					pdu.address = byte.Parse(buffer.Substring(position, 2),
						System.Globalization.NumberStyles.HexNumber);
					position += 2;

					pdu.functionCode = byte.Parse(buffer.Substring(position, 2),
						System.Globalization.NumberStyles.HexNumber);
					position += 2;

					// Get the data length (len = total - ':' - lrc - CR LF - address - function)
					int length = (data.Length - 9);

					// length is now the number of hex characters of data,
					// so convert it into the number of data bytes
					length /= 2;

					pdu.data = new byte[length];

					for (int i = 0; i < length; i++)
					{
						pdu.data[i] = byte.Parse(buffer.Substring(position, 2),
							System.Globalization.NumberStyles.HexNumber);
						position += 2;
					}

					return pdu;

				default:
					return null;
			}
		}
		#endregion
	}
}
