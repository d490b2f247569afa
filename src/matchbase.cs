namespace xdmgr
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    public class matchbase
    {
        /// <summary>
        /// Receives raw stream data from ReceiveStreamHandler2; while it is null, incoming streams
        /// are dropped.
        /// </summary>
        private ReceiveStreamCB mReceiveStreamCB_plus;

 

        /// <summary>
        /// Transfer endpoint created in Init on the given port; every send and each incoming event
        /// goes through it.
        /// </summary>
        private xclrlibs.trsfile2 objTrsFile = null;

        /// <summary>
        /// These fields hold the delegate objects registered with objTrsFile, keeping them referenced
        /// for as long as this instance lives.
        /// </summary>
        private xclrlibs.CbReceived2 cbSaveCli = null;
        private xclrlibs.CbConnect2 cbConnectCli = null;
        private xclrlibs.CbNotice2 cbNoticeCli = null;
        private xclrlibs.CbDisConnect2 cbDisConnectCli = null;
        private xclrlibs.CbReceiveStream2 cbReceiveStreamCli = null;


        /// <summary>
        /// Result channel set up from the configured address and port; the DoTransLis methods use
        /// it and ReInitLis restarts it.
        /// </summary>
        private LibXLis.XLisIF objLisIF = null;
   

        string mstrUnzipPath = "";
        /// <summary>
        /// Guards mInited, mListInFiles and mLinkIps, which both the library's callback threads and
        /// the worker thread touch.
        /// </summary>
        object mLockobj = new object();
        Thread mWthread = null;

        /// <summary>
        /// Pending package paths per connection id, in arrival order; a key is removed once its
        /// list is emptied, and the worker takes one path per pass.
        /// </summary>
        private Dictionary<uint, List<string>> mListInFiles = null;
        bool mThreadRun = false;

        private UnpackJsonCB mUnpackCB_sl = null;
        private UnpackJsonCB mUnpackCB_ud = null;
        private UnpackJsonCB mUnpackCB_plus = null;

        /// <summary>
        /// Each returns the id that is then passed to the matching GUI callback; with no save
        /// callback set, the GUI callback gets id 0.
        /// </summary>
        private DataSaveCB mSaveCB_sl = null;
        private DataSaveCB mSaveCB_ud = null;
        private DataSaveCB mSaveCB_plus = null;

        private GuiDataShow mGuiShow_sl = null;
        private GuiDataShow mGuiShow_ud = null;
        private GuiDataShow mGuiShow_plus = null;
        /// <summary>
        /// Shows sl packages whose detection type is not normal, precision or repeatNormal.
        /// </summary>
        private GuiDataShow mGuiShow_qc = null;

        private GuiMarchDisconnect2 mDisconnect2 = null;
        private GuiMarchConnect2 mConnect2 = null;
        private GuiMarchNotice2 mNotice2 = null;
        

        /// <summary>
        /// Allowed addresses, held by reference from SetClientAcess; while null, every address is
        /// let through.
        /// </summary>
        private List<int> mIps = null;
        /// <summary>
        /// Addresses currently linked. An address that connects twice is listed twice, and each
        /// disconnect removes one entry.
        /// </summary>
        private List<int> mLinkIps = new List<int>();

 

   

        /// <summary>
        /// Gets the unpacked object and the extraction folder, and returns the id handed on to the
        /// GUI callback.
        /// </summary>
        public delegate uint DataSaveCB(object obj, string unzipPath);

        /// <summary>
        /// A null result is logged as a parse failure by the worker; only the sl branch reads the
        /// detection type the callback sets.
        /// </summary>
        public delegate object UnpackJsonCB(string strContent, ref xjson.sl1000.DetectionType testType);

 

        /// <summary>
        /// Receives the id returned by the save callback, or 0 if none is set.
        /// </summary>
        public delegate void GuiDataShow(uint id);

 

        public delegate void GuiMarchConnect2(uint ip);
        public delegate void GuiMarchDisconnect2(uint ip);
        public delegate void GuiMarchNotice2(string strInfo);

         

        public delegate void ReceiveStreamCB(uint dwTcpID, string pD);

        /// <summary>
        /// Set under the lock, so a second Init returns before creating anything.
        /// </summary>
        bool mInited = false;
        public matchbase(ushort tcpPort, string unZipPathRoot, string sourceFilePath)
        {
            Init(tcpPort, unZipPathRoot, sourceFilePath);
        }

        /// <summary>
        /// Folders and the worker come first, then every handler is registered on objTrsFile and
        /// the result channel is set up, and Connect is called last.
        /// </summary>
        void Init(ushort tcpPort, string unZipPathRoot, string sourceFilePath)
        {
            lock (mLockobj)
            {
                if (mInited) return;
                mInited = true;
            }
            //解压目录
            if (!System.IO.Directory.Exists(unZipPathRoot))
            {
                System.IO.Directory.CreateDirectory(unZipPathRoot);
            }
            xlog.log4.LogInfo("解压路径：" + unZipPathRoot);

            if (!System.IO.Directory.Exists(sourceFilePath))
            {
                System.IO.Directory.CreateDirectory(sourceFilePath);
            }
            xlog.log4.LogInfo("原文件存储路径：" + sourceFilePath);

            mListInFiles = new Dictionary<uint, List<string>>();
            // The transfer endpoint exists before the worker starts, and SetReceivePath gives it
            // the folder where incoming files land.
            objTrsFile = new xclrlibs.trsfile2(tcpPort);

            objTrsFile.SetReceivePath(sourceFilePath);
            objTrsFile.SetHeartBeat(true);

            mstrUnzipPath = unZipPathRoot;

            // The worker starts before any handler is registered; until ReceivedHandler2 adds
            // paths, it only polls the empty queue.
            mThreadRun = true;
            mWthread = new Thread(ToDoProcess);
            mWthread.Start();

            //接收数据的回调
            cbSaveCli = ReceivedHandler2;
            objTrsFile.SetReceivedCb(cbSaveCli);
            //断开连接
            cbDisConnectCli = DisconnectHandler2;
            objTrsFile.SetDisConnectCb(cbDisConnectCli);
            //连接
            cbConnectCli = ConnectHandler2;
            objTrsFile.SetConnectCb(cbConnectCli);
            //通知
            cbNoticeCli = NoticeHandler2;
            objTrsFile.SetNoticeCb(cbNoticeCli);

            cbReceiveStreamCli = ReceiveStreamHandler2;
            objTrsFile.SetReceiveStreamCb(cbReceiveStreamCli);

            objLisIF = new LibXLis.XLisIF();
            objLisIF.Init(xconfig.common.GetTransNet_lisIP(), xconfig.common.GetTransNet_lisPort());

            objTrsFile.SetDebug(false);
            objTrsFile.Connect();
            xlog.log4.LogInfo("Listening tcpPort : " + tcpPort);
        }

        /// <summary>
        /// Stops the result channel and re-initializes it with the address and port read again from
        /// config, so changed settings take effect without recreating this object.
        /// </summary>
        public void ReInitLis()
        {
            objLisIF.Stop();
            objLisIF.Init(xconfig.common.GetTransNet_lisIP(), xconfig.common.GetTransNet_lisPort());
        }

        /// <summary>
        /// Clears the loop flag so the worker ends after its current pass, then stops the result
        /// channel.
        /// </summary>
        public void Release()
        {
            mThreadRun = false;
            mInited = false;
            objLisIF.Stop();
        }

        public void SetUnpackJsonCB_sl(UnpackJsonCB cb)
        {
            mUnpackCB_sl = cb;
        }
        public void SetUnpackJsonCB_ud(UnpackJsonCB cb)
        {
            mUnpackCB_ud = cb;
        }
        public void SetUnpackJsonCB_plus(UnpackJsonCB cb)
        {
            mUnpackCB_plus = cb;
        }

        public void SetDataSaveCB_sl(DataSaveCB cb)
        {
            mSaveCB_sl = cb;
        }
        public void SetDataSaveCB_ud(DataSaveCB cb)
        {
            mSaveCB_ud = cb;
        }
        public void SetDataSaveCB_plus(DataSaveCB cb)
        {
            mSaveCB_plus = cb;
        }

        public void SetGuiPort_sl(GuiDataShow cb)
        {
            mGuiShow_sl = cb;
        }
        public void SetGuiPort_ud(GuiDataShow cb)
        {
            mGuiShow_ud = cb;
        }
        public void SetGuiPort_plus(GuiDataShow cb)
        {
            mGuiShow_plus = cb;
        }
        public void SetGuiPort_qc(GuiDataShow cb)
        {
            mGuiShow_qc = cb;
        }

        public void SetDisconnectPort2(GuiMarchDisconnect2 cb)
        {
            mDisconnect2 = cb;
        }

        public void SetConnectPort2(GuiMarchConnect2 cb)
        {
            mConnect2 = cb;
        }

        public void SetNoticePort2(GuiMarchNotice2 cb)
        {
            mNotice2 = cb;
        }


        public void SetReceiveStreamCB_plus(ReceiveStreamCB cb)
        {
            mReceiveStreamCB_plus = cb;
        }

        /// <summary>
        /// Keeps the caller's list itself, so later changes by the caller are seen here. Only the
        /// addresses in it may link and send packages; before it is set, every address may.
        /// </summary>
        public void SetClientAcess(ref List<int> ips)
        {
            mIps = ips;

        }

        /// <summary>
        /// Returns a copy taken under the lock, so a caller can enumerate it while connections come
        /// and go.
        /// </summary>
        public List<int> GetAllLinking()
        {
            List<int> ips = new List<int>();
            lock (mLockobj)
            {
                ips.AddRange(mLinkIps);
            }

            return ips;
        }

 
 


        /// <summary>
        /// Runs on the transfer library's thread and only queues the path under the lock; unzipping
        /// and parsing happen later on the worker. The connection id is cast to int to check it
        /// against the access list.
        /// </summary>
        private void ReceivedHandler2(uint dwTcpID, uint dwFileID, string strFilePath)
        {
            xlog.log4.LogInfo("file name:" + strFilePath);
            if (null != mIps && !mIps.Contains((int)dwTcpID))
            {
                xlog.log4.LogInfo(dwTcpID + " is not in the client access list, the file is not processed.");
                return;
            }

            lock (mLockobj)
            {
                // A key may hold a null list, so a missing key and a null value both end with a
                // fresh list.
                if (!mListInFiles.ContainsKey(dwTcpID))
                {
                    mListInFiles.Add(dwTcpID, null);
                }

                if (mListInFiles[dwTcpID] == null) mListInFiles[dwTcpID] = new List<string>();
                mListInFiles[dwTcpID].Add(strFilePath);
            }
        }

        private void DisconnectHandler2(uint ip)
        {
            lock (mLockobj)
            {
                // List.Remove drops only the first matching entry, which undoes one Add in
                // ConnectHandler2.
                mLinkIps.Remove((int)ip);
            }

            // Identification is removed whether or not a disconnect callback is set.
            if (null == mDisconnect2)
                xlog.log4.LogInfo(ip + "disconnect.but mDisconnect2 callBack is null.");
            else
                mDisconnect2(ip);
            // 结束识别进程也可以在这个地方
            Identify.RemoveIdentify(ip);
        }
        private void ConnectHandler2(uint ip)
        {
            // Rejected addresses are neither linked, announced to the GUI nor identified.
            if (null != mIps && !mIps.Contains((int)ip))
            {
                xlog.log4.LogInfo(ip + " is not in the client access list, it is not linked.");
                return;
            }

            lock (mLockobj)
            {
                mLinkIps.Add((int)ip);
            }

            //发起设备身份验证
            if (null == mConnect2)
                xlog.log4.LogInfo(ip + "connect.but mConnect2 callBack is null.");
            else
                mConnect2(ip);
            // Device identification starts whether or not a connect callback is set; the worker
            // needs the identified name to pick a device type.
            Identify.xIdentify.Who(ip);

        }
        /// <summary>
        /// Only the text is forwarded; the connection id is not passed on.
        /// </summary>
        private void NoticeHandler2(uint dwTcpID, string strInfo)
        {
            if (null == mNotice2) return;
            mNotice2(strInfo);
        }
        /// <summary>
        /// Forwards only the connection id and the data text to the plus stream callback.
        /// </summary>
        private void ReceiveStreamHandler2(uint dwTcpID, uint FileID, ref string pD, uint dwLen)
        {
            if (null != mReceiveStreamCB_plus)
            {
                mReceiveStreamCB_plus(dwTcpID, pD);
            }

        }


        /// <summary>
        /// Unzips into strDestPath and returns the extracted path, or an empty string when the unzip
        /// throws.
        /// </summary>
        string DataUnZip(string strSourcePath, string strDestPath)
        {

            xlog.log4.LogInfo("准备解压文件:" + strSourcePath + ". 存放目录:" + strDestPath);
        
            string ret = "";
            try
            {
                // The trailing backslash marks the destination as a folder. The worker reads
                // result.json from the returned path, not from strDestPath.
                ret = LibCSharpZip.ZipApi.Unzip(strSourcePath, strDestPath + "\\");
            }
            catch (System.Exception ex)
            {
                xlog.log4.LogError("捕捉到zip解压失败。" + ex.Message);
            }
        
            return ret;
        }

        /// <summary>
        /// Sends to the connection whose identified uuid equals iDevuuid. When none matches,
        /// FirstOrDefault yields a default pair whose key is 0, and the data goes to the first
        /// entry in enumeration order instead; for example, with only {9:"B"} and iDevuuid "C",
        /// connection 9 is used.
        /// </summary>
        public bool TransStream(string iDevuuid, string strData)
        {

            bool ret = false;
            if (Identify.mDevTcpIDs != null && Identify.mDevTcpIDs.Count > 0)
            {

                uint u = Identify.mDevTcpIDs.FirstOrDefault(q => q.Value == iDevuuid).Key;
                if (u == 0) u = Identify.mDevTcpIDs.First().Key;

                xlog.log4.LogInfo("发送:" + strData);
                // The length passed is the string's character count; the library's return is read
                // as failure when 0 and success otherwise.
                uint r = objTrsFile.TransStream(u, ref strData, (uint)strData.Length);
                ret = r == 0 ? false : true;
                xlog.log4.LogInfo("To" + u + "发送:" + (r == 0 ? "失败" : "成功"));

            }
            else
            {
                xlog.log4.LogInfo("没有客户端连接，不能发送");
            }
            return ret;
        }

        /// <summary>
        /// Chooses the connection the same way as TransStream, including the fallback to the first
        /// identified entry.
        /// </summary>
        public bool TransFile(string iDevuuid, string strFilePath)
        {

            bool ret = false;
            if (Identify.mDevTcpIDs != null && Identify.mDevTcpIDs.Count > 0)
            {
                uint u = Identify.mDevTcpIDs.FirstOrDefault(q => q.Value == iDevuuid).Key;
                if (u == 0) u = Identify.mDevTcpIDs.First().Key;

                xlog.log4.LogInfo("发送:" + strFilePath);
                uint r = objTrsFile.TransFile(u, strFilePath);
                ret = r == 0 ? false : true;
                xlog.log4.LogInfo("To" + u + "发送:" + (r == 0 ? "失败" : "成功"));
            }
            else
            {
                xlog.log4.LogInfo("没有客户端连接，不能发送");
            }

            return ret;
        }

 

        /// <summary>
        /// Returns the result channel's own success flag unchanged.
        /// </summary>
        public bool DoTransLisData(LibXLis.Sample sample)
        {
            return objLisIF.SendResult(sample);
        }
      

        public bool DoTransLisQcData(LibXLis.QcSample qcSam)
        {
            return objLisIF.SendQC(qcSam);
        }




        /// <summary>
        /// Worker loop: every 200 ms it takes at most one queued path, unzips it, then reads
        /// result.json and dispatches by device type. A failure in one package is logged and the
        /// loop moves on.
        /// </summary>
        private void ToDoProcess()
        {
            while (mThreadRun)
            {
                Thread.Sleep(200);
                // Unlocked quick check that skips the lock when nothing is queued; the check is
                // repeated under the lock before anything is taken.
                if (mListInFiles.Count == 0) continue;
                uint tcpId = 0;
                string strPath = "";

                lock (mLockobj)
                {
                    if (mListInFiles.Count == 0)
                    {
                        continue;
                    }

                    // The first key in enumeration order that has pending paths is served. A key
                    // is removed only right before break, so the enumeration never continues after
                    // the dictionary changes.
                    foreach (var i in mListInFiles)
                    {
                        if (null != i.Value && i.Value.Count != 0)
                        {
                            tcpId = i.Key;
                            strPath = i.Value.First();
                            i.Value.RemoveAt(0);
                            if (0 == i.Value.Count) mListInFiles.Remove(tcpId);
                            break;
                        }
                    }
                }

                // tcpId stays 0 and strPath stays empty when no queue had a path; those cases are
                // logged and skipped just like non-zip files. The comparison is case-sensitive, so
                // ".ZIP" files are skipped as well.
                if (0 == tcpId || "" == strPath || System.IO.Path.GetExtension(strPath) != ".zip")
                {
                    xlog.log4.LogError("文件的格式不是zip，不处理。" + strPath);
                    continue;
                }


                // Root, then the text IntIp2StrIP gives for tcpId, then the current day as
                // yyyyMMdd, so one device's packages from the same day share a parent folder.
                string destPath = mstrUnzipPath + "\\" + xipucomm.xip.IntIp2StrIP(tcpId) + "\\" + System.DateTime.Now.ToString("yyyyMMdd");

                // DataUnZip returns an empty string on failure, so empty is the only failure
                // signal checked here.
                string unzipPath = DataUnZip(strPath, destPath);
                if ("" == unzipPath)
                {
                    xlog.log4.LogError("文件的解压失败。" + strPath);
                    continue;
                }

                xlog.log4.LogInfo("解压后的路径：" + unzipPath);

                {
                   
                    try
                    {
                        // Every device type reads its package content from result.json at the top
                        // of the extracted folder.
                        var jsonTxt = xipucomm.xfiles.ReadAllJsonText(unzipPath + "\\result.json");
                        object objData = null;
                        // The device name comes from identification started in ConnectHandler2.
                        // Any exception from this lookup, the read or the callbacks is caught
                        // below, and the package is dropped after logging.
                        string devName = Identify.mDevConnectInfos[tcpId].name.ToLower();
                        // Branch order matters: a name containing both "sl" and "plus" takes the
                        // sl branch, and a name containing none of the three substrings matches no
                        // branch, so the package is neither saved nor shown.
                        if (devName.Contains("sl"))
                        {
                            xjson.sl1000.DetectionType testtype = new xjson.sl1000.DetectionType();
                            if (null != mUnpackCB_sl) objData = mUnpackCB_sl(jsonTxt, ref testtype);
                            if (null != objData)
                            {
                                uint id = 0;
                                // The save callback runs before the repeatNormal file handling
                                // below, so it sees the folder exactly as extracted.
                                if (null != mSaveCB_sl) id = mSaveCB_sl(objData, unzipPath);
                                // normal, precision and repeatNormal results go to the sl GUI
                                // callback; every other detection type goes to the qc callback
                                // with the same saved id.
                                if (xjson.sl1000.DetectionType.normal == testtype ||
                                    xjson.sl1000.DetectionType.precision == testtype || xjson.sl1000.DetectionType.repeatNormal == testtype)
                                {
                                    if (xjson.sl1000.DetectionType.repeatNormal == testtype)
                                    {
                                        // In repeatNormal, each .json in the folder names an image
                                        // set. For a1.json, a1.jpg is the image and
                                        // a1_thumb_small.jpg and a1_bigThumb.jpg are its
                                        // thumbnails, and the image is finally renamed to the
                                        // extensionless a1.
                                        if (System.IO.Directory.Exists(unzipPath))
                                        {
                                            System.IO.DirectoryInfo folder = new System.IO.DirectoryInfo(unzipPath);
                                            System.IO.FileInfo[] files = folder.GetFiles();
                                            foreach (var singleFile in files)
                                            {
                                                if (".json" == singleFile.Extension)
                                                {
                                                    var strFileSource = singleFile.FullName.Substring(0, singleFile.FullName.Length - singleFile.Extension.Length);
                                                    var strFileBig = strFileSource + ".jpg";
                                                    var strFileThumbSmall = strFileSource + "_thumb_small.jpg";
                                                    var strFileThumbBig = strFileSource + "_bigThumb.jpg";
                                                    try
                                                    {
                                                        // An extensionless file already present means this
                                                        // image was handled before. It and its thumbnails
                                                        // are deleted, so the later File.Move, which throws
                                                        // when the destination exists, can succeed and fresh
                                                        // thumbnails are built.
                                                        if (System.IO.File.Exists(strFileSource))
                                                        {
                                                            xlog.log4.LogInfo("注意！！！" + unzipPath + "重复了，可能是复检或者是重复数据");
                                                            System.IO.File.Delete(strFileSource);
                                                            if (System.IO.File.Exists(strFileThumbSmall))
                                                            {
                                                                System.IO.File.Delete(strFileThumbSmall);
                                                            }
                                                            if (System.IO.File.Exists(strFileThumbBig))
                                                            {
                                                                System.IO.File.Delete(strFileThumbBig);
                                                            }
                                                        }
                                                    }
                                                    catch (System.Exception ex)
                                                    {
                                                        xlog.log4.LogError("接收数据解析时，删除重复文件错误。" + ex.Message);
                                                    }

                                                    // result.json has no image set, but it still passed
                                                    // through the stale-file check above.
                                                    if ("result.json" == singleFile.Name)
                                                    {
                                                        continue;
                                                    }

                                                    // Thumbnails are built from the .jpg before it is
                                                    // renamed below, and ones that already exist are
                                                    // kept.
                                                    if (!System.IO.File.Exists(strFileThumbSmall))
                                                    {
                                                        if (!xipucomm.xImage.GetReducedImage(strFileBig, 0.01, strFileThumbSmall))
                                                        {
                                                            strFileThumbSmall = strFileBig;
                                                        }
                                                    }

                                                    if (!System.IO.File.Exists(strFileThumbBig))
                                                    {
                                                        if (!xipucomm.xImage.GetReducedImage(strFileBig, 1, strFileThumbBig))
                                                        {
                                                            strFileThumbBig = strFileBig;
                                                        }
                                                    }

                                                    if (System.IO.File.Exists(strFileBig))
                                                    {
                                                        // The rename comes last, after both thumbnails, and
                                                        // only if the .jpg exists.
                                                        System.IO.File.Move(strFileBig, strFileSource);
                                                    }

                                                }
                                            }
                                        }

                                    }

                                    if (null != mGuiShow_sl)
                                    {
                                        mGuiShow_sl(id);
                                    }
                                }
                                else
                                {
                                    // qc
                                    if (null != mGuiShow_qc)
                                    {
                                        mGuiShow_qc(id);
                                    }
                                }
                            }
                            else
                            {
                                xlog.log4.LogError("SL1000 文件json解析失败。" + unzipPath + "\\result.json");
                            }
                        }
                        else if (devName.Contains("ud"))
                        {
                            // The ud and plus branches ignore the detection type and always show
                            // through their own GUI callback.
                            xjson.sl1000.DetectionType testtype = new xjson.sl1000.DetectionType();
                            if (null != mUnpackCB_ud) objData = mUnpackCB_ud(jsonTxt, ref testtype);
                            if (null != objData)
                            {
                                uint id = 0;
                                if (null != mSaveCB_ud) id = mSaveCB_ud(objData, unzipPath);
                                if (null != mGuiShow_ud)
                                    mGuiShow_ud(id);
                            }
                            else
                            {
                                xlog.log4.LogError("UD2000 文件json解析失败。" + unzipPath + "\\result.json");
                            }
                        }
                        else if (devName.Contains("plus")) 
                        {
                            xjson.sl1000.DetectionType testtype = new xjson.sl1000.DetectionType();
                            if (null != mUnpackCB_plus) objData = mUnpackCB_plus(jsonTxt, ref testtype);
                            if (null != objData)
                            {
                                uint id = 0;
                                if (null != mSaveCB_plus) id = mSaveCB_plus(objData, unzipPath);
                                if (null != mGuiShow_plus)
                                    mGuiShow_plus(id);
                            }
                            else
                            {
                                xlog.log4.LogError("U1600 PLUS 文件json解析失败。" + unzipPath + "\\result.json");
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // One log entry covers every failure in reading, looking up or
                        // dispatching; the worker then goes on to the next queued path.
                        xlog.log4.LogError("文件json解析失败。" + unzipPath + "\\result.json   " + ex.Message);
                    }
                }
            }
        }
    }
}
