/*
 * Checks the Modbus RTU framing in SerialLinePdu: a built frame ends with its CRC, low byte first,
 * and Parse throws when the CRC bytes at the end of a reply don't match the bytes before them.
 */
using System;
using Garribex.MilliKModbus;
using Xunit;

namespace Garribex.MilliK.Tests
{
    public class ModbusTests
    {
        [Fact]
        public void RtuFrameCarriesTheModbusCrcLowByteFirst()
        {
            var pdu = new SerialLinePdu(1, 3);
            pdu.Data = new byte[] { 0x00, 0x00, 0x00, 0x01 };

            byte[] frame = pdu.GetPduBytes();

            Assert.Equal(new byte[] { 0x01, 0x03, 0x00, 0x00, 0x00, 0x01, 0x84, 0x0A }, frame);
        }

        [Fact]
        public void ReplyWithAWrongCrcIsRefused()
        {
            byte[] reply = { 0x01, 0x03, 0x02, 0x00, 0x2A, 0x00, 0x00 };

            Assert.Throws<Exception>(() => SerialLinePdu.Parse(reply, SerialLinePdu.TransmissionMode.RTU));
        }
    }
}
