// Stand-in for the LibXLis LIS client: Init keeps the LIS address, SendResult and SendQC write
// the sample as one line of JSON over TCP to it, Stop closes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;

namespace LibXLis
{
    public class XLisIF
    {
        string mIp = null;
        int mPort = 0;

        public bool Init(string ip, int port)
        {
            mIp = ip;
            mPort = port;
            return true;
        }

        public void Stop()
        {
            mIp = null;
        }

        public bool SendResult(Sample sample)
        {
            return Send(sample);
        }

        public bool SendQC(QcSample sample)
        {
            return Send(sample);
        }

        bool Send(object sample)
        {
            if (mIp == null) return false;
            try
            {
                using (var client = new TcpClient(mIp, mPort))
                {
                    byte[] line = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(sample) + "\n");
                    client.GetStream().Write(line, 0, line.Length);
                }
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is SocketException)
            {
                return false;
            }
        }
    }

    public class Sample
    {
        public string InstrId { get; set; }
        public string SampleId { get; set; }
        public string TubeId { get; set; }
        public string RackId { get; set; }
        public string Barcode { get; set; }
        public DateTime SampleDate { get; set; }
        public string OrderingProvider { get; set; }
        public string SampleType { get; set; }
        public string PatientName { get; set; }
        public string Sex { get; set; }
        public ushort Age { get; set; }
        public string BedNo { get; set; }
        public string PatientId { get; set; }
        public string PatientSource { get; set; }
        public List<Result> ResultList { get; set; }
        public List<Graph> GraphList { get; set; }
        public List<Message> MessageList { get; set; }
        public List<Order> OrderList { get; set; }
    }

    public class QcSample
    {
        public string InstrId { get; set; }
        public string QcSampleNo { get; set; }
        public string RackId { get; set; }
        public string TubeId { get; set; }
        public DateTime QcTime { get; set; }
        public List<Result> ResultList { get; set; }
    }

    public class Result
    {
        public string ResultType { get; set; }
        public string ItemId { get; set; }
        public string InId { get; set; }
        public string ItemName { get; set; }
        public string Value { get; set; }
        public string Value2 { get; set; }
        public string Od { get; set; }
        public string Cutoff { get; set; }
        public string SCo { get; set; }
        public string Units { get; set; }
        public string ReferenceRange { get; set; }
        public string Flag { get; set; }
    }

    public class Graph
    {
        public string GraphId { get; set; }
        public string FileName { get; set; }
        public string InId { get; set; }
        public string GraphType { get; set; }
        public string GraphFormat { get; set; }
        public byte[] GraphData { get; set; }
    }

    public class Message
    {
    }

    public class Order
    {
    }
}
