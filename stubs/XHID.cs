// Stand-in for the XHID part of the xclrlibs library, a USB HID urine analyser (a device): it
// keeps the receive callback, and DeviceSend plays the device's text into it.
namespace xclrlibs
{
    public delegate string CbReceived(string data);

    public class XHID
    {
        CbReceived mReceived = null;

        public void SetReceived(CbReceived cb)
        {
            mReceived = cb;
        }

        public bool Open(ushort vid, ushort pid)
        {
            return true;
        }

        public void Read()
        {
        }

        public void DeviceSend(string data)
        {
            if (mReceived != null) mReceived(data);
        }
    }
}
