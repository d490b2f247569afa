// Stand-in for the LibCSharpSerialPort native serial-port library (a device): it keeps the
// receive callback, and DeviceSend plays the device's bytes into it as the library does, in a
// 1024-byte buffer with the count in dwLen.
using System;

namespace LibCSharpSerialPort
{
    public class SerialPortBaseLib
    {
        public delegate void ReceiveCallbackDelegate(byte[] receiveData, int dwLen);

        ReceiveCallbackDelegate mReceive = null;

        public SerialPortBaseLib()
        {
        }

        public void SetOnReceiveEvent(ReceiveCallbackDelegate cb)
        {
            mReceive = cb;
        }

        /// <summary>Delivers data in reads of at most 1024 bytes.</summary>
        public void DeviceSend(byte[] data, int len)
        {
            for (int offset = 0; offset < len; offset += 1024)
            {
                int count = Math.Min(1024, len - offset);
                byte[] buffer = new byte[1024];
                Array.Copy(data, offset, buffer, 0, count);
                if (mReceive != null) mReceive(buffer, count);
            }
        }
    }
}
