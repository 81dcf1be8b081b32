/*
 * Builds Modbus requests as a function code plus big-endian data, passes them to an overridable
 * SendPdu, and decodes the returned Data into bools, ushorts or a float. Pdu carries the function
 * code and data bytes. Modbus holds the common read, write and encoding helpers, and its own
 * SendPdu only returns the request. SeralLineModbus overrides SendPdu to wrap the request with a
 * slave address and transmission mode, write it to a SerialPort, wait ProcessTime milliseconds,
 * read whatever bytes are buffered and parse them back. Lrc computes a two's-complement sum check
 * byte over a byte range.
 */
using System;
using System.Linq;
using System.IO.Ports;
using System.Threading;

namespace Garribex.MilliKModbus
{
	/// <summary>
	/// One function code byte plus optional data bytes. GetPduBytes and Parse are inverses: Parse
	/// splits off byte 0, and GetPduBytes puts it back in front.
	/// </summary>
	public class Pdu
	{
		/// <summary>
		/// Leaves the function code at 0 and Data null, so GetPduBytes yields a single byte.
		/// </summary>
		public Pdu()
		{
		}
		public Pdu(byte functionCode)
		{
			this.functionCode = functionCode;
		}

		/// <summary>
		/// Stores the caller's array reference, so later changes to that array show through Data.
		/// </summary>
		public Pdu(byte functionCode, byte[] data)
		{
			this.functionCode = functionCode;
			this.data = data;
		}

		protected byte functionCode;
		public byte FunctionCode {
			get { return functionCode; }
			set { functionCode = value; }
		}

		protected byte[] data;
		public byte[] Data {
			get { return data; }
			set { data = value; }
		}

		/// <summary>
		/// Emits the function code followed by Data. Function 0x03 with data 00 10 00 02 gives the
		/// 5 bytes 03 00 10 00 02, and null data gives just the code byte.
		/// </summary>
		public virtual byte[] GetPduBytes()
		{
			byte[] retBytes;
			if (data != null)
			{
				retBytes = new byte[1 + data.Length];
				retBytes[0] = functionCode;
				Array.Copy(data, 0, retBytes, 1, data.Length);
			}
			else
			{
				retBytes = new byte[1];
				retBytes[0] = functionCode;
			}
			return retBytes;
		}

		/// <summary>
		/// Copies the bytes rather than referencing the input. A one-byte input yields an empty,
		/// non-null Data, so callers' Data.Length checks still run.
		/// </summary>
		public static Pdu Parse(byte[] data)
		{
			//There must be at least the function code byte
			if (data.Length < 1)
				throw new Exception("The data packet has an incorrect size");

			int dataSize = data.Length - 1;
			//The first byte is the function code
			Pdu pdu = new Pdu(data[0]);
			//The rest of the pdu is the data
			pdu.data = new byte[dataSize];
			Array.Copy(data, 1, pdu.data, 0, dataSize);
			return pdu;
		}

	}

	/// <summary>
	/// Each public operation builds a request Pdu, calls SendPdu and decodes the returned Pdu's
	/// Data. Transport comes only from a SendPdu override.
	/// </summary>
	public class Modbus
	{

		public virtual bool[] ReadCoils(ushort startAddress, ushort count)
		{
			// Requests of 1 to 2000 bits are accepted.
			if (count > 2000 || count == 0)
				throw new Exception("Count out of range");

			// Request data is the start address then the count, 4 bytes, high byte first.
			Pdu pdu = new Pdu(0x01, CreateByteArray(startAddress, count));
			pdu = SendPdu(pdu);
			//An array to hold the return values
			bool[] returnVals = new bool[count];
			//The returned values are stored in individual bits in bytes
			//Read until the last value
			for (int i = 0; i < count; i++)
			{
				// Data is read from index 0 as packed bits, least significant bit first: value i
				// sits in byte i/8 under mask 1<<(i%8), so i=10 reads byte 1 with mask 0x04. Data
				// is not length-checked first, so a response that is too short throws
				// IndexOutOfRangeException.
				if ((pdu.Data[i / 8] & (0x01 << (i % 8))) != 0)
					returnVals[i] = true;
				else
					returnVals[i] = false;
			}
			return returnVals;
		}

		/// <summary>
		/// Same decoding as ReadCoils, but with function 0x02.
		/// </summary>
		public virtual bool[] ReadDiscreteInputs(ushort startAddress, ushort count)
		{
			if (count > 2000 || count == 0)
				throw new Exception("Count out of range");

			Pdu pdu = new Pdu(0x02, CreateByteArray(startAddress, count));
			pdu = SendPdu(pdu);
			//An array to hold the return values
			bool[] returnVals = new bool[count];
			//The returned values are stored in individual bits in bytes
			//Read until the last value
			for (int i = 0; i < count; i++)
			{
				if ((pdu.Data[i / 8] & (0x01 << (i % 8))) != 0)
					returnVals[i] = true;
				else
					returnVals[i] = false;
			}
			return returnVals;
		}

		public virtual ushort[] ReadHoldingRegisters(ushort startAddress, ushort count)
		{

			// Up to 125 registers, which is 250 data bytes.
			if (count > 125 || count == 0) throw new Exception("Count out of range");

			Pdu pdu = new Pdu(0x03, CreateByteArray(startAddress, count));
			pdu = SendPdu(pdu);

			// Data must hold exactly two bytes per register, starting at index 0.
			if (pdu.Data.Length != count * 2)
				throw new Exception("Incorrect data lengt received");

			//An array to hold the return values
			ushort[] returnVals = new ushort[count];
			//The returned values are stored in two bytes, which need to be converted back into a ushort
			//Read until the last value
			for (int i = 0, j = 0; i < count; i++, j += 2)
			{
				// High byte first: bytes 0x12, 0x34 become 0x1234.
				returnVals[i] = (ushort)((pdu.Data[j] << 8) + pdu.Data[j + 1]);
			}
			return returnVals;
		}

		/// <summary>
		/// Reads two registers and treats them as one float with the first register as the high
		/// word. On a little-endian host CreateByteArray lays them out as r0hi r0lo r1hi r1lo, and
		/// the reversal lets BitConverter read r0hi as the most significant byte. Registers 0x3F80,
		/// 0x0000 give 1.0f.
		/// </summary>
		public virtual float ReadHoldingRegisters(ushort startAddress)
		{
			ushort[] readValues = ReadHoldingRegisters(startAddress, 2);
			byte[] readBytes = CreateByteArray(readValues[0], readValues[1]);
			return BitConverter.ToSingle(readBytes.Reverse().ToArray(), 0);
		}

		public virtual ushort[] ReadInputRegisters(ushort startAddress, ushort count)
		{

			// Only the upper bound is checked. With count 0 and empty Data the length check passes
			// and an empty array is returned.
			if (count > 125)
				throw new Exception("Count out of range");

			Pdu pdu = new Pdu(0x04, CreateByteArray(startAddress, count));
			pdu = SendPdu(pdu);

			if (pdu.Data.Length != count * 2)
				throw new Exception("Incorrect data lengt received");

			//An array to hold the return values
			ushort[] returnVals = new ushort[count];
			//The returned values are stored in two bytes, which need to be converted back into a ushort
			//Read until the last value
			for (int i = 0, j = 0; i < count; i++, j += 2)
			{
				returnVals[i] = (ushort)((pdu.Data[j] << 8) + pdu.Data[j + 1]);
			}
			return returnVals;
		}

		public virtual void WriteCoil(ushort address, bool value)
		{
			// An ON coil is sent as 0xFF00 and OFF as 0x0000, after the address.
			Pdu pdu = new Pdu(0x05, CreateByteArray(address, value == true ? (ushort)0xFF00 : (ushort)0));
			SendPdu(pdu);
		}

		public virtual void WriteCoil(ushort address, bool[] value)
		{
			// Function 0x0F accepts 1 to 2000 coils.
			if (value.Length > 2000 || value.Length == 0)
				throw new Exception("Count out of range");

			//Make room for the function code, ByteCount, address, count, and the actual writted bytes
			int valueByteCount = value.Length / 8 + (value.Length % 8 == 0 ? 0 : 1);
			Pdu pdu = new Pdu(0x0F);
			// Layout is address (2), quantity (2), byte count (1), then packed bits, so 10 coils
			// make 7 data bytes.
			pdu.Data = new byte[valueByteCount + 5];
			Array.Copy(CreateByteArray(address, (ushort)value.Length), 0, pdu.Data, 0, 4);
			pdu.Data[4] = (byte)valueByteCount;

			//The values have to packed into bytes
			for (int j = 0; j < value.Length; j++)
			{
				if (value[j])
					pdu.Data[5 + j / 8] += (byte)(0x01 << (j % 8));
			}

			SendPdu(pdu);
		}

		public virtual void WriteRegister(ushort address, ushort value)
		{
			// Function 0x06 sends the address and then the value, each high byte first.
			Pdu pdu = new Pdu(0x06, CreateByteArray(address, value));
			SendPdu(pdu);
		}

		public virtual void WriteRegister(ushort address, ushort[] value)
		{

			if (value.Length > 125 || value.Length == 0)
				throw new Exception("Count out of range");

			Pdu pdu = new Pdu(0x10);
			// Layout is address, quantity, byte count (2 per register), then each register high
			// byte first, so 3 registers make 11 data bytes.
			pdu.Data = new byte[value.Length * 2 + 5];
			byte[] tempBytes;
			tempBytes = CreateByteArray(address, (ushort)value.Length);
			// This overload copies the first 4 bytes, the address and quantity.
			Array.Copy(tempBytes, pdu.Data, 4);
			pdu.Data[4] = (byte)(2 * value.Length);
			for (int i = 0, j = 5; i < value.Length; i++, j += 2)
			{
				pdu.Data[j] = (byte)(value[i] >> 8);
				pdu.Data[j + 1] = (byte)value[i];
			}

			SendPdu(pdu);
		}

		/// <summary>
		/// Writes one float as two registers with quantity 2 and byte count 4.
		/// CreateByteArray(float) puts the most significant byte first on a little-endian host, so
		/// 1.0f is sent as 3F 80 00 00, matching the order ReadHoldingRegisters(ushort) decodes.
		/// </summary>
		public virtual void WriteRegister(ushort address, float value)
		{
			Pdu pdu = new Pdu(0x10);
			pdu.Data = new byte[9];
			byte[] tempBytes;
			tempBytes = CreateByteArray(address, 2);
			Array.Copy(tempBytes, pdu.Data, 4);
			pdu.Data[4] = 4;
			tempBytes = CreateByteArray(value);
			Array.Copy(tempBytes, 0, pdu.Data, 5, 4);
			SendPdu(pdu);
		}

		public virtual void MaskWriteRegister(ushort address, ushort andMask, ushort orMask)
		{
			// Function 0x16 data is address, AND mask and OR mask, each swapped by ChangeEndian
			// before GetBytes so the high byte comes first on a little-endian host.
			byte[] data = new byte[6];
			Array.Copy(BitConverter.GetBytes(ChangeEndian(address)), 0, data, 0, 2);
			Array.Copy(BitConverter.GetBytes(ChangeEndian(andMask)), 0, data, 2, 2);
			Array.Copy(BitConverter.GetBytes(ChangeEndian(orMask)), 0, data, 4, 2);
			Pdu sendPdu = new Pdu(0x16, data);
			SendPdu(sendPdu);
		}

		public virtual ushort[] ReadWriteMultipleRegisters(ushort readAddress, ushort readCount, ushort writeAddress, ushort[] data)
		{
			Pdu pdu = new Pdu(0x17);
			// 9 header bytes (read address, read count, write address, write count, byte count)
			// plus 2 per written value, so 2 values make 13 bytes.
			pdu.Data = new byte[9 + (data.Length * 2)];
			int currentIndex = 0;

			Array.Copy(BitConverter.GetBytes(ChangeEndian(readAddress)), 0, pdu.Data, currentIndex, 2);
			currentIndex += 2;
			Array.Copy(BitConverter.GetBytes(ChangeEndian(readCount)), 0, pdu.Data, currentIndex, 2);
			currentIndex += 2;
			Array.Copy(BitConverter.GetBytes(ChangeEndian(writeAddress)), 0, pdu.Data, currentIndex, 2);
			currentIndex += 2;
			Array.Copy(BitConverter.GetBytes(ChangeEndian((ushort)data.Length)), 0, pdu.Data, currentIndex, 2);
			currentIndex += 2;
			pdu.Data[currentIndex] = (byte)(data.Length * 2);
			currentIndex += 1;
			for (int i = 0; i < data.Length; i++)
			{
				Array.Copy(BitConverter.GetBytes(ChangeEndian(data[i])), 0, pdu.Data, currentIndex, 2);
				currentIndex += 2;
			}

			pdu = SendPdu(pdu);

			// The response is taken as one leading byte followed by readCount registers. That is
			// why the length must be 2n+1 and decoding starts at j=1. The leading byte's value is
			// not compared.
			if (pdu.Data.Length != readCount * 2 + 1)
				throw new Exception("Incorrect data length received");

			ushort[] retVals = new ushort[readCount];
			for (int i = 0, j = 1; i < readCount; i++, j += 2)
			{
				retVals[i] = (ushort)((pdu.Data[j] << 8) + pdu.Data[j + 1]);
			}
			return retVals;
		}

		public ushort[] ReadFIFOQueue(ushort address)
		{
			// Function 0x18 sends only the 2-byte pointer address.
			Pdu pdu = new Pdu(0x18, BitConverter.GetBytes(ChangeEndian(address)));
			pdu = SendPdu(pdu);
			if (pdu.Data.Length < 4)
				throw new Exception("Incorrect data length received");
			int index = 0;
			ushort value = ChangeEndian(BitConverter.ToUInt16(pdu.Data, index));
			index += 2;
			// The first field must equal the number of bytes after it. Two queued values give 8
			// data bytes and a first field of 6.
			if (value != pdu.Data.Length - 2)
				throw new Exception("Incorrect data length received");

			// The second field is the value count. Values follow from index 4, two bytes each,
			// high byte first.
			value = ChangeEndian(BitConverter.ToUInt16(pdu.Data, index));
			index += 2;

			ushort[] retVals = new ushort[value];
			for (int i = 0; i < value; i++)
			{
				retVals[i] = ChangeEndian(BitConverter.ToUInt16(pdu.Data, index));
				index += 2;
			}

			return retVals;
		}

		/// <summary>
		/// Packs two ushorts into 4 bytes. On a little-endian host (0x0010, 0x0002) becomes 00 10
		/// 00 02.
		/// </summary>
		protected byte[] CreateByteArray(ushort value1, ushort value2)
		{
			//Convert the given values into a byte array, with a length of 4
			byte[] returnBytes = new byte[4];
			//Need to reverse the given information for endian conversion
			value1 = ChangeEndian(value1);
			value2 = ChangeEndian(value2);
			Array.Copy(BitConverter.GetBytes(value1), 0, returnBytes, 0, 2);
			Array.Copy(BitConverter.GetBytes(value2), 0, returnBytes, 2, 2);
			return returnBytes;
		}

		/// <summary>
		/// Reverses BitConverter's float bytes, which gives most-significant-first on a
		/// little-endian host.
		/// </summary>
		protected byte[] CreateByteArray(float value)
		{
			//Convert the given values into a byte array, with a length of 4
			byte[] returnBytes = new byte[4];
			var bytes = BitConverter.GetBytes(value);
			for (int i = 0; i < 4; i++)
			{
				returnBytes[3-i] = bytes[i];
			}
			return returnBytes;
		}

		/// <summary>
		/// Returns quietly unless bit 7 of the function code is set, for example 0x83 as the reply
		/// to 0x03. It then maps Data[0] to a message and always throws. Codes not listed, such as
		/// 0x07, get the default text.
		/// </summary>
		protected virtual void CheckForException(Pdu pdu)
		{
			if ((pdu.FunctionCode & 0x80) == 0)
				return;
			string exceptionMessage;
			switch (pdu.Data[0])
			{
				case 0x01:
					exceptionMessage = "Illegal function";
					break;
				case 0x02:
					exceptionMessage = "Illegal data address";
					break;
				case 0x03:
					exceptionMessage = "Illegal data value";
					break;
				case 0x04:
					exceptionMessage = "Slave device failure";
					break;
				case 0x05:
					exceptionMessage = "Acknowledge";
					break;
				case 0x06:
					exceptionMessage = "Slave device busy";
					break;
				case 0x08:
					exceptionMessage = "Memory parity error";
					break;
				case 0x0A:
					exceptionMessage = "Gateway path unavailable";
					break;
				case 0x0B:
					exceptionMessage = "Gateway target device failed to respond";
					break;
				default:
					exceptionMessage = "Unknown exception code";
					break;

			}
			throw new Exception("Modbus exception encountered\n" + exceptionMessage);
		}

		//Reverse the endian of the value
		ushort ChangeEndian(ushort value)
		{
			byte[] bytes = BitConverter.GetBytes(value);
			byte temp = bytes[0];
			bytes[0] = bytes[1];
			bytes[1] = temp;

			return BitConverter.ToUInt16(bytes, 0);
		}

		/// <summary>
		/// Returns the request unchanged, so on the base class each reader decodes its own request
		/// data. ReadHoldingRegisters(0x10, 2) gets 4 bytes back, passes the length check and
		/// returns {0x0010, 0x0002}.
		/// </summary>
		protected virtual Pdu SendPdu(Pdu pdu)
		{
			return pdu;
		}

	}

	/// <summary>
	/// SlaveAddress, TransmissionMode, CommunicationPort and ProcessTime are plain properties that
	/// SendPdu reads on every call, so they must be set before any request. It adds diagnostic
	/// functions 7, 8, 11 and 12.
	/// </summary>
	public class SeralLineModbus : Modbus
	{
		private SerialPort serialPort;
		private byte slaveAddress;
		private SerialLinePdu.TransmissionMode transmissionMode;
		public byte SlaveAddress {
			get { return slaveAddress; }
			set { slaveAddress = value; }
		}
		public SerialLinePdu.TransmissionMode TransmissionMode {
			get { return transmissionMode; }
			set { transmissionMode = value; }
		}

		/// <summary>
		/// Milliseconds SendPdu sleeps between writing and reading. If it is too short, Parse
		/// receives only the bytes that arrived in time, possibly none.
		/// </summary>
		private int processTime = 100;
		public int ProcessTime {
			get { return processTime; }
			set { processTime = value; }
		}
		public SerialPort CommunicationPort {
			get { return serialPort; }
			set { serialPort = value; }
		}

		public virtual byte ReadExceptionStatus()
		{
			Pdu requestPdu = new Pdu(7);
			Pdu readPdu = SendPdu(requestPdu);
			// An empty response Data throws IndexOutOfRangeException here.
			return readPdu.Data[0];
		}

		public virtual void ReadCommEventCounter(out ushort status, out ushort eventCount)
		{
			Pdu requestPdu = new Pdu(11);
			Pdu readPdu = SendPdu(requestPdu);

			// Function 11 needs exactly 4 data bytes. BitConverter then reads both fields in host
			// byte order, without ChangeEndian.
			if (readPdu.Data.Length != 4)
				throw new Exception("Incorrect data lengt received");

			status = BitConverter.ToUInt16(readPdu.Data, 0);
			eventCount = BitConverter.ToUInt16(readPdu.Data, 2);
		}

		public virtual void ReadCommEventLog(out ushort status, out byte[] events, out ushort messageCount)
		{
			Pdu requestPdu = new Pdu(12);
			Pdu readPdu = SendPdu(requestPdu);

			if (readPdu.Data.Length == 0)
				throw new Exception("Incorrect data length received");

			// Data[0] must equal the number of bytes that follow it, so 8 data bytes require
			// Data[0] = 7.
			if (readPdu.Data.Length != readPdu.Data[0] + 1)
				throw new Exception("Incorrect data length received");

			status = BitConverter.ToUInt16(readPdu.Data, 0);
			ushort eventBytes = BitConverter.ToUInt16(readPdu.Data, 2);
			messageCount = BitConverter.ToUInt16(readPdu.Data, 4);
			events = new byte[eventBytes];
			Array.Copy(readPdu.Data, 6, events, 0, eventBytes);
		}

		/// <summary>
		/// If bit 7 is set the byte is a receive event and bits 1, 4, 5 and 6 each add a message.
		/// Otherwise bits 0 to 5 do. The array is sized by counting first, so it has no empty
		/// slots, and messages follow bit order. 0x92 gives a receive event with "Communication
		/// error" and "Character overrun".
		/// </summary>
		public virtual void UnpackEventByte(byte eventByte, out bool isReceiveEvent, out string[] eventStrings)
		{
			if ((eventByte & 0x80) != 0)
			{
				isReceiveEvent = true;
				int stringCount = 0;
				stringCount += (eventByte & (1 << 1)) == 0 ? 0 : 1;
				stringCount += (eventByte & (1 << 4)) == 0 ? 0 : 1;
				stringCount += (eventByte & (1 << 5)) == 0 ? 0 : 1;
				stringCount += (eventByte & (1 << 6)) == 0 ? 0 : 1;
				eventStrings = new string[stringCount];
				int index = 0;
				if ((eventByte & (1 << 1)) != 0)
				{
					eventStrings[index] = "Communication error";
					index++;
				}
				if ((eventByte & (1 << 4)) != 0)
				{
					eventStrings[index] = "Character overrun";
					index++;
				}
				if ((eventByte & (1 << 5)) != 0)
				{
					eventStrings[index] = "Currently in listen mode";
					index++;
				}
				if ((eventByte & (1 << 6)) != 0)
				{
					eventStrings[index] = "Broadcast Received";
					index++;
				}

			}
			else
			{
				// In this branch bit 6 is ignored, so 0x41 yields only "Read exception sent".
				isReceiveEvent = false;
				int stringCount = 0;
				stringCount += (eventByte & (1 << 0)) == 0 ? 0 : 1;
				stringCount += (eventByte & (1 << 1)) == 0 ? 0 : 1;
				stringCount += (eventByte & (1 << 2)) == 0 ? 0 : 1;
				stringCount += (eventByte & (1 << 3)) == 0 ? 0 : 1;
				stringCount += (eventByte & (1 << 4)) == 0 ? 0 : 1;
				stringCount += (eventByte & (1 << 5)) == 0 ? 0 : 1;
				eventStrings = new string[stringCount];
				int index = 0;
				if ((eventByte & (1 << 0)) != 0)
				{
					eventStrings[index] = "Read exception sent";
					index++;
				}
				if ((eventByte & (1 << 1)) != 0)
				{
					eventStrings[index] = "Slave abort exception sent";
					index++;
				}
				if ((eventByte & (1 << 2)) != 0)
				{
					eventStrings[index] = "Slave busy exception sent";
					index++;
				}
				if ((eventByte & (1 << 3)) != 0)
				{
					eventStrings[index] = "Slave program NAK exception sent";
					index++;
				}
				if ((eventByte & (1 << 4)) != 0)
				{
					eventStrings[index] = "Write timeout error occured";
					index++;
				}
				if ((eventByte & (1 << 5)) != 0)
				{
					eventStrings[index] = "Currently in listen only mode";
					index++;
				}
			}

		}

		public virtual byte[] ReturnQueryData(byte[] data)
		{
			// Sub-function 0x0000 comes first, then the caller's bytes. The full response Data is
			// returned, including the two sub-function bytes.
			byte[] dataToSend = new byte[data.Length + 2];
			dataToSend[0] = 0;
			dataToSend[1] = 0;
			Array.Copy(data, 0, dataToSend, 2, data.Length);
			Pdu sendPdu = new Pdu(8, dataToSend);
			sendPdu = SendPdu(sendPdu);
			return sendPdu.Data;
		}

		public virtual void RestartCommunications(bool clearLog)
		{
			byte[] dataToSend = new byte[4];
			dataToSend[0] = 0;
			dataToSend[1] = 1;
			// With clearLog the data field is 0xFF00, otherwise 0x0000.
			dataToSend[2] = clearLog == true ? (byte)0xFF : (byte)0;
			dataToSend[3] = 0;
			Pdu sendPdu = new Pdu(8, dataToSend);
			SendPdu(sendPdu);
		}

		public virtual ushort ReadDiagnosticRegister()
		{
			byte[] dataToSend = new byte[4];
			dataToSend[0] = 0;
			dataToSend[1] = 2;
			dataToSend[2] = 0x00;
			dataToSend[3] = 0x00;
			Pdu sendPdu = new Pdu(8, dataToSend);
			sendPdu = SendPdu(sendPdu);

			// The reply must be exactly 2 bytes, read in host byte order.
			if (sendPdu.Data.Length != 2)
				throw new Exception("Incorrect data lengt received");

			return BitConverter.ToUInt16(sendPdu.Data, 0);
		}

		public virtual void SetASCIIInputDelimiter(char delimiter)
		{
			byte[] dataToSend = new byte[4];
			dataToSend[0] = 0;
			dataToSend[1] = 3;
			// The cast keeps only the low 8 bits of the char.
			dataToSend[2] = (byte)delimiter;
			dataToSend[3] = 0;
			Pdu sendPdu = new Pdu(8, dataToSend);
			SendPdu(sendPdu);
		}

		public virtual void ClearCountersAndDiagnosticRegister()
		{
			byte[] dataToSend = new byte[4];
			dataToSend[0] = 0;
			// Sub-function 10 with a zero data field. Any reply is discarded.
			dataToSend[1] = 10;
			dataToSend[2] = 0x00;
			dataToSend[3] = 0x00;
			Pdu sendPdu = new Pdu(8, dataToSend);
			SendPdu(sendPdu);
		}

		public virtual ushort ReadBusMessageCount()
		{
			byte[] dataToSend = new byte[4];
			dataToSend[0] = 0;
			// Sub-functions 11 to 18 share this pattern: the sub-function number in byte 1, a zero
			// data field, and a reply of exactly 2 bytes read in host byte order.
			dataToSend[1] = 11;
			dataToSend[2] = 0x00;
			dataToSend[3] = 0x00;
			Pdu sendPdu = new Pdu(8, dataToSend);
			sendPdu = SendPdu(sendPdu);

			if (sendPdu.Data.Length != 2)
				throw new Exception("Incorrect data lengt received");

			return BitConverter.ToUInt16(sendPdu.Data, 0);
		}

		public virtual ushort ReadBusCommunicationErrorCount()
		{
			byte[] dataToSend = new byte[4];
			dataToSend[0] = 0;
			dataToSend[1] = 12;
			dataToSend[2] = 0x00;
			dataToSend[3] = 0x00;
			Pdu sendPdu = new Pdu(8, dataToSend);
			sendPdu = SendPdu(sendPdu);

			if (sendPdu.Data.Length != 2)
				throw new Exception("Incorrect data lengt received");

			return BitConverter.ToUInt16(sendPdu.Data, 0);
		}

		public virtual ushort ReadBusExceptionErrorCount()
		{
			byte[] dataToSend = new byte[4];
			dataToSend[0] = 0;
			dataToSend[1] = 13;
			dataToSend[2] = 0x00;
			dataToSend[3] = 0x00;
			Pdu sendPdu = new Pdu(8, dataToSend);
			sendPdu = SendPdu(sendPdu);

			if (sendPdu.Data.Length != 2)
				throw new Exception("Incorrect data lengt received");

			return BitConverter.ToUInt16(sendPdu.Data, 0);
		}

		public virtual ushort ReadSlaveMessageCount()
		{
			byte[] dataToSend = new byte[4];
			dataToSend[0] = 0;
			dataToSend[1] = 14;
			dataToSend[2] = 0x00;
			dataToSend[3] = 0x00;
			Pdu sendPdu = new Pdu(8, dataToSend);
			sendPdu = SendPdu(sendPdu);

			if (sendPdu.Data.Length != 2)
				throw new Exception("Incorrect data lengt received");

			return BitConverter.ToUInt16(sendPdu.Data, 0);
		}

		public virtual ushort ReadSlaveNoResponseCount()
		{
			byte[] dataToSend = new byte[4];
			dataToSend[0] = 0;
			dataToSend[1] = 15;
			dataToSend[2] = 0x00;
			dataToSend[3] = 0x00;
			Pdu sendPdu = new Pdu(8, dataToSend);
			sendPdu = SendPdu(sendPdu);

			if (sendPdu.Data.Length != 2)
				throw new Exception("Incorrect data lengt received");

			return BitConverter.ToUInt16(sendPdu.Data, 0);
		}

		public virtual ushort ReadSlaveNAKCount()
		{
			byte[] dataToSend = new byte[4];
			dataToSend[0] = 0;
			dataToSend[1] = 16;
			dataToSend[2] = 0x00;
			dataToSend[3] = 0x00;
			Pdu sendPdu = new Pdu(8, dataToSend);
			sendPdu = SendPdu(sendPdu);

			if (sendPdu.Data.Length != 2)
				throw new Exception("Incorrect data lengt received");

			return BitConverter.ToUInt16(sendPdu.Data, 0);
		}

		public virtual ushort ReadSlaveBusyCount()
		{
			byte[] dataToSend = new byte[4];
			dataToSend[0] = 0;
			dataToSend[1] = 17;
			dataToSend[2] = 0x00;
			dataToSend[3] = 0x00;
			Pdu sendPdu = new Pdu(8, dataToSend);
			sendPdu = SendPdu(sendPdu);

			if (sendPdu.Data.Length != 2)
				throw new Exception("Incorrect data lengt received");

			return BitConverter.ToUInt16(sendPdu.Data, 0);
		}

		public virtual ushort ReadBusCharacterOverrunCount()
		{
			byte[] dataToSend = new byte[4];
			dataToSend[0] = 0;
			dataToSend[1] = 18;
			dataToSend[2] = 0x00;
			dataToSend[3] = 0x00;
			Pdu sendPdu = new Pdu(8, dataToSend);
			sendPdu = SendPdu(sendPdu);

			if (sendPdu.Data.Length != 2)
				throw new Exception("Incorrect data lengt received");

			return BitConverter.ToUInt16(sendPdu.Data, 0);
		}

		public virtual void ClearOverrunCounterAndFlag()
		{
			byte[] dataToSend = new byte[4];
			dataToSend[0] = 0;
			// Sub-function 20. Any reply is discarded.
			dataToSend[1] = 20;
			dataToSend[2] = 0x00;
			dataToSend[3] = 0x00;
			Pdu sendPdu = new Pdu(8, dataToSend);
			SendPdu(sendPdu);
		}

		//This converts the given PDU into an ADU, sends it over the serial line, reads back the Adu, converts it back into a Pdu, and returns it.
		protected override Pdu SendPdu(Pdu pdu)
		{
			// A port must be assigned first. Without one, every request throws here before
			// anything is sent.
			if (serialPort == null)
				throw new Exception("Communications have not been established");

			// Wraps the PDU using the current slave address and mode, so changing those properties
			// affects the next request.
			SerialLinePdu sendPdu = new SerialLinePdu(slaveAddress, pdu, transmissionMode);
			byte[] sendBytes = sendPdu.GetPduBytes();
			//Write the bytes to be sent
			serialPort.Write(sendBytes, 0, sendBytes.Length);
			//Give the device a bit of time to send the data
			Thread.Sleep(processTime);
			//Read all the bytes
			sendBytes = new byte[serialPort.BytesToRead];
			// Reads only what is buffered right now. Bytes arriving after this point remain in the
			// port buffer for the next call.
			serialPort.Read(sendBytes, 0, sendBytes.Length);

			// Parses with the same transmission mode that was used to send.
			return SerialLinePdu.Parse(sendBytes, transmissionMode);
		}

	}

	public class Lrc
	{
		/// <summary>
		/// Covers the whole array.
		/// </summary>
		public static byte CalculateLrc(byte[] data)
		{
			return CalculateLrc(data, 0, data.Length);
		}

		public static byte CalculateLrc(byte[] data, int offset, int length)
		{
			// The sum wraps modulo 256 in a byte. Subtracting it from 0xFF and adding one gives its
			// two's complement. For bytes 0x01 and 0x02 the sum is 0x03 and the result is 0xFD.
			byte lrc = 0;
			// Sums only bytes in [offset, offset + length). A zero length returns 0, because 0xFF
			// - 0 + 1 wraps to 0 in the byte cast.
			for (int i = offset; i < offset + length; i++)
			{
				lrc += data[i];
			}
			return (byte)(byte.MaxValue - lrc + 1);
		}
	}
}
