/*
 * Sends one HTTP request per instance and turns the server's reply into key/value pairs for a
 * subclass. A subclass's SendRequestToServer builds a URL, usually through
 * GetBaseUrlWithSessionID, and calls BeginSendRequest. BeginSendRequest stores the body, files,
 * optional download stream and progress callback in fields, then starts an asynchronous GET or
 * POST. For a POST, GetRequestStreamCallback has WriteRequestStream write either the form string
 * or a multipart body, then asks for the response. GetResponseCallback has ReadResponseStream
 * either copy bytes to the download stream or parse <p>key=value</p> runs into mapResults, and
 * each shown path ends in EndRequestToServer with the shared fRet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TALRORO.Common.DataAccess;
using TALRORO.Common.Util;
using System.Net;
using System.IO;
using Zenvivan.Common.Util;

namespace TALRORO.Common.API
{
    /// <summary>
    /// T is the type a subclass reports through ActionCallback; the transport outcome handed to
    /// EndRequestToServer is always FuncResult&lt;bool&gt;, so subclasses map it onto T themselves.
    /// </summary>
    public abstract class APIBase<T>
    {
        /// <summary>
        /// Parser states: ReadingStart looks for an opening &lt;p&gt; or &lt;P&gt;, ReadingKey
        /// collects bytes up to '=', and ReadingValue collects bytes up to the closing tag.
        /// </summary>
        private enum ReadState
        {
            ReadingStart,
            ReadingKey,
            ReadingValue
        };

        /// <summary>
        /// Per-chunk decision in download mode: either the chunk goes to the output file, or it was
        /// a status reply that has been parsed as key/value pairs.
        /// </summary>
        private enum ServersResponseType
        {
            ServersResponseNotDownload,
            ServersResponseDownload
        }

        private static byte tag_s = 0x3c;//<
        private static byte tag_e = 0x3e;//>
        /// <summary>
        /// The '/' of the closing tag, matched after tag_s while a value is being read.
        /// </summary>
        private static byte tag_e2 = 0x2f;
        private static byte tag_m = 0x3d;//=

        /// <summary>
        /// The tag letter is matched in both cases through tag_p and tag_P, so &lt;p&gt; and
        /// &lt;P&gt; both open a pair.
        /// </summary>
        private static byte tag_p = 0x70;
        private static byte tag_P = 0x50;

        /// <summary>
        /// Parsed reply pairs. This is protected so subclasses can read it in EndRequestToServer,
        /// and repeated keys are stored under numbered names by putKeyValue.
        /// </summary>
        protected IDictionary<string, string> mapResults;
        /// <summary>
        /// Per-request inputs: BeginSendRequest sets them, and the asynchronous callbacks read them
        /// later.
        /// </summary>
        private String postData = "";
        private List<UploadFileInfo> files;
        private Stream outputFileStream;
        private Action<ProgressInfo> funcProgress;

        /// <summary>
        /// Multipart boundary, used in the Content-Type header and, framed by twoHyphens, before
        /// each part and at the close of the body.
        /// </summary>
        private String tag = "gL6Ij5KM7gL6gL6ae0Ef1cH2Ij5KM7";
        private String twoHyphens = "--";
        private String lineEnd = "\r\n";

        /// <summary>
        /// Subclasses invoke this from EndRequestToServer to hand the outcome to the caller; it may
        /// be null.
        /// </summary>
        public Action<FuncResult<T>> ActionCallback { get; set; }
        public APIBase()
        {
            mapResults = new Dictionary<string, string>();
        }

        /// <summary>
        /// The first value of a key goes under the key itself, and each repeat goes under key_N
        /// with key_NUM holding the latest N. Example: three RETURN_X values are stored as
        /// RETURN_X, RETURN_X_1 and RETURN_X_2, with RETURN_X_NUM = "2".
        /// </summary>
        private void putKeyValue(string key, string value)
        {
            if (mapResults.ContainsKey(key))
            {
                String keyNum = key + "_NUM";
                int num = 1;
                if (mapResults.ContainsKey(keyNum))
                {
                    num = StringUtil.StrToInt(mapResults[keyNum]) + 1;
                }

                String key2 = key + "_" + num;
                mapResults[key2] = value;
                mapResults[keyNum] = ""+num;
            }
            else
            {
                mapResults[key] = value;
            }
            
        }

        /// <summary>
        /// Plain-http form of the overload below.
        /// </summary>
        public String GetBaseUrlWithSessionID(String appURL)
        {
            return GetBaseUrlWithSessionID(appURL, false);
        }

        public String GetBaseUrlWithSessionID(String appURL, bool isSecurity)
        {
            String prot = "http://";

            if (isSecurity)
            {
                prot = "https://";
            }
            char conct = '?';
            // A '?' already in appURL means the query string has begun, so the session parameters
            // join it with '&'.
            if (appURL.IndexOf("?") > 0)
            {
                conct = '&';
            }
            return prot + WellaNoSystem.Instance.Host + appURL + conct +
                "sesID=" + WellaNoSystem.Instance.SessionID
                + "&srcID=" + WellaNoSystem.Instance.SrcID
                + "&refID=" + WellaNoSystem.Instance.RefID;
        }


        /// <summary>
        /// Writes the whole POST body. A non-empty postData is sent as-is in UTF-8 and nothing else
        /// follows. Otherwise the body is multipart: one block of text fields describing every
        /// file, then one Filedata part per file with its bytes, then the closing boundary. Errors
        /// in a file part are logged and rethrown so that GetRequestStreamCallback reports them.
        /// </summary>
        private void WriteRequestStream( Stream reqStream)
        {

            if (!string.IsNullOrEmpty(postData))
            {
                data = Encoding.UTF8.GetBytes(postData);
                reqStream.Write(data, 0, data.Length);
                reqStream.Flush();
                // Returning here also skips the closing boundary at the end, which belongs only to
                // the multipart body.
                return;
            }
            else
            {
                StringBuilder sbParams = new StringBuilder();
                // Appends one text field part: the boundary line, the Content-Disposition header,
                // a blank line, the value and a CRLF.
                Action<string, string> composeParas = (key, value) =>
                {
                    sbParams.Append(twoHyphens + tag + lineEnd);
                    sbParams.Append("Content-Disposition: form-data; name=\"" + key + "\"" + lineEnd + lineEnd);
                    sbParams.Append(value);
                    sbParams.Append(lineEnd);
                };

                // numFiles and the index suffix on each field name (fileName0, fileSize0, then
                // fileName1 ...) follow the same list order as the Filedata parts written below.
                composeParas.Invoke("numFiles", "" + files.Count);

                int num = 0;
                foreach (UploadFileInfo ufInfo in files)
                {
                    FileInfo fInfo = null;

                    // When the caller gave no stream, the file is opened from FilePath
                    // (FileShare.ReadWrite lets other writers keep it open) and its size comes
                    // from the file system. fInfo stays null for caller-supplied streams, so the
                    // name and time defaults below apply only to files opened here.
                    if (ufInfo.FileStreamReader == null)
                    {
                        fInfo = new FileInfo(ufInfo.FilePath);
                        ufInfo.Filesize = fInfo.Length;
                        ufInfo.FileStreamReader = new FileStream(ufInfo.FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    }

                    if (string.IsNullOrEmpty(ufInfo.FileName) && fInfo != null)
                    {
                        ufInfo.FileName = fInfo.Name;
                    }
                    // Times that StringUtil.IsValidDate rejects fall back to the file's own times,
                    // converted to UTC before formatting.
                    if (!StringUtil.IsValidDate(ufInfo.CreateTime) && fInfo != null)
                    {
                        ufInfo.CreateTime = (fInfo.CreationTime).ToUniversalTime();
                    }
                    if (!StringUtil.IsValidDate(ufInfo.ModifyTime) && fInfo != null)
                    {
                        ufInfo.ModifyTime = (fInfo.LastWriteTime).ToUniversalTime();
                    }
                    
                    composeParas.Invoke("fileName" + num, ufInfo.FileName ?? "");
                    // magicCode is always sent as an empty field.
                    composeParas.Invoke("magicCode" + num, "");
                    composeParas.Invoke("fileDescr" + num, ufInfo.FileDescription);
                    composeParas.Invoke("fileCaption" + num, ufInfo.FileCaption);
                    composeParas.Invoke("createTime" + num, StringUtil.DateToUTCStringFull(ufInfo.CreateTime));
                    composeParas.Invoke("modifyTime" + num, StringUtil.DateToUTCStringFull(ufInfo.ModifyTime));
                    // A caller-supplied stream with no size set reports its Length instead.
                    if (ufInfo.Filesize <= 0)
                    {
                        ufInfo.Filesize = ufInfo.FileStreamReader.Length;
                    }
                    composeParas.Invoke("fileSize" + num, "" + ufInfo.Filesize);
                    // DateTime.MinValue means unset, and in that case no previousModifyTime field
                    // is written for this index.
                    if (ufInfo.PreviousModifyTime != System.DateTime.MinValue)
                    {
                        composeParas.Invoke("previousModifyTime" + num, StringUtil.DateToUTCStringFull(ufInfo.PreviousModifyTime));
                    }

                    num++;
                    // totalSize sums the sizes of all files, so progress is reported across the
                    // whole upload rather than per file.
                    totalSize += ufInfo.Filesize;
                }

                // All metadata fields go out before any file data.
                data = Encoding.UTF8.GetBytes(sbParams.ToString());
                reqStream.Write(data, 0, data.Length);
                reqStream.Flush();

                foreach (UploadFileInfo ufInfo in files)
                {
                    try
                    {
                        String fileName = ufInfo.FileName;

                        // The builder is reused: it is cleared, then filled with this part's
                        // headers.
                        sbParams.Remove(0, sbParams.Length);

                        sbParams.Append(twoHyphens + tag + lineEnd);
                        sbParams.Append("Content-Disposition: form-data; name=\"Filedata\"; filename=\"" + fileName + "\"" + lineEnd);
                        sbParams.Append("Content-Type: " + "application/octet-stream" + lineEnd);
                        sbParams.Append(lineEnd);

                        data = Encoding.UTF8.GetBytes(sbParams.ToString());
                        reqStream.Write(data, 0, data.Length);
                        reqStream.Flush();

                        // File bytes are copied in 100 KB chunks. This replaces the shared data
                        // buffer, which ReadResponseStream later reallocates.
                        data = new byte[102400];

                        while ((len = ufInfo.FileStreamReader.Read(data, 0, data.Length)) > 0)
                        {
                            reqStream.Write(data, 0, len);
                            reqStream.Flush();

                            // doneSize is a running total over all files. Example: after the first
                            // chunk of a 250000-byte upload, the callback gets 102400 of 250000.
                            doneSize += len;
                            if (funcProgress != null)
                            {
                                ProgressInfo progressInfo = new ProgressInfo
                                {
                                    TotalSize = totalSize,
                                    DoneSize = doneSize,
                                    CurrObjName = ufInfo.FileName
                                };
                                funcProgress.Invoke(progressInfo);
                            }
                        }

                        // A CRLF ends this part before the next boundary.
                        String endStr = lineEnd;
                        data = Encoding.UTF8.GetBytes(endStr);
                        reqStream.Write(data, 0, data.Length);
                    }
                    catch (Exception e)
                    {
                        Zenvivan.Common.Util.LogUtil.LogError(e);
                        throw;
                    }
                    finally
                    {
                        // Only entries with a FilePath are closed here, which covers every stream
                        // opened above. A stream supplied without a path is left open for its
                        // owner.
                        if (!string.IsNullOrEmpty(ufInfo.FilePath))
                        {
                            ufInfo.FileStreamReader.Close();
                        }
                    }
                }
            }

            // Closing boundary: a CRLF, then --tag--, then a CRLF, marking the end of the
            // multipart body.
            String endStr2 = lineEnd + twoHyphens + tag + twoHyphens + lineEnd;
            data = Encoding.UTF8.GetBytes(endStr2);
            reqStream.Write(data, 0, data.Length);
            reqStream.Flush();
        }

        /// <summary>
        /// Reads the reply in 100 KB chunks. Without an output stream, every byte goes through a
        /// small state machine that pulls key=value pairs out of &lt;p&gt;...&lt;/p&gt; runs into
        /// mapResults. The parser state (readState, preByte, memSrt) lives across chunks, so a tag
        /// or value split between two reads is still joined. With an output stream, the first chunk
        /// decides: a chunk carrying RETURN_STATUS is a status message and is parsed, and otherwise
        /// every chunk is written to the file.
        /// </summary>
        private void ReadResponseStream(Stream resStream, long totalSize)
        {
            // doneSize restarts here so that download progress counts only response bytes.
            data = new byte[1024 * 100];
            doneSize = 0;
            long startOffset = 0;

            String keyStr = "";
            String valStr = "";
            ReadState readState = ReadState.ReadingStart;
            // preByte holds the byte expected next in the current tag, not the previous byte. It
            // starts as the first byte of the opening tag.
            byte preByte = tag_s;
            // memSrt collects key or value bytes. It is rewound rather than emptied, so its
            // Position, not its Length, marks how much of it is current.
            MemoryStream memSrt = new MemoryStream();
            byte[] bytes = null;
            Boolean fdownload = true;
            ServersResponseType resType;

            while ((len = resStream.Read(data, 0, data.Length)) > 0)
            {
                if (this.outputFileStream != null)
                {
                    resType = ServersResponseType.ServersResponseDownload;

                    if (fdownload)
                    {
                        // Only the first 10 KB of the first chunk is searched for the status key;
                        // after this chunk either fdownload is false or the output stream is gone.
                        string strTemp = Encoding.UTF8.GetString(data, 0, Math.Min(len, 1024 * 10));
                        // With no status key the reply is treated as file content. fdownload stays
                        // false, so later chunks skip this check.
                        if (strTemp.IndexOf("RETURN_STATUS") <= 0)
                        {
                            fdownload = false;
                        }
                        else
                        {
                            startOffset = startOffset + len;
                            for (int i = 0; i < len; i++)
                            {
                                // Same state machine as in the non-download branch below.
                                if (readState == ReadState.ReadingStart)
                                {
                                    if (preByte == tag_s && data[i] == tag_s)
                                        preByte = tag_p;
                                    else if (preByte == tag_p && (data[i] == tag_p || data[i] == tag_P))
                                        preByte = tag_e;
                                    else if (preByte == tag_e && data[i] == tag_e)
                                    {
                                        memSrt.Seek(0, SeekOrigin.Begin);
                                        readState = ReadState.ReadingKey;
                                        preByte = tag_m;
                                        continue;
                                    }
                                    else
                                        preByte = tag_s;
                                }
                                else if (readState == ReadState.ReadingKey)
                                {
                                    if (preByte == tag_m && data[i] == tag_m)
                                    {
                                        bytes = new byte[memSrt.Position];
                                        memSrt.Seek(0, SeekOrigin.Begin);
                                        memSrt.Read(bytes, 0, bytes.Length);
                                        memSrt.Seek(0, SeekOrigin.Begin);

                                        keyStr = Encoding.UTF8.GetString(bytes, 0, bytes.Length);

                                        readState = ReadState.ReadingValue;
                                        preByte = tag_s;
                                    }
                                    else
                                    {
                                        memSrt.WriteByte(data[i]);
                                    }
                                }
                                else if (readState == ReadState.ReadingValue)
                                {
                                    if (preByte == tag_s && data[i] == tag_s)
                                        preByte = tag_e2;
                                    else if (preByte == tag_e2 && data[i] == tag_e2)
                                        preByte = tag_p;
                                    else if (preByte == tag_p && (data[i] == tag_p || data[i] == tag_P))
                                        preByte = tag_e;
                                    else if (preByte == tag_e && data[i] == tag_e)
                                    {
                                        bytes = new byte[memSrt.Position];
                                        memSrt.Seek(0, SeekOrigin.Begin);
                                        memSrt.Read(bytes, 0, bytes.Length);
                                        memSrt.Seek(0, SeekOrigin.Begin);

                                        valStr = Encoding.UTF8.GetString(bytes, 0, bytes.Length);

                                        if (valStr.Length >= 3)
                                        {
                                            valStr = valStr.Substring(0, valStr.Length - 3);//the last 3 characters are: </p
                                        }

                                        readState = ReadState.ReadingStart;
                                        preByte = tag_s;
                                        putKeyValue(keyStr.Trim(), valStr.Trim());
                                    }
                                    else
                                        preByte = tag_s;

                                    memSrt.WriteByte(data[i]);
                                }
                            }
                            // The caller's stream is closed and disposed here only when the reply
                            // turned out to be a status message. After a real download it is left
                            // open for the caller.
                            this.outputFileStream.Close();
                            this.outputFileStream.Dispose();
                            this.outputFileStream = null;//later chunks of the status reply are read as a plain reply
                            resType = ServersResponseType.ServersResponseNotDownload;
                        }
                    }

                    // Status chunks were already parsed above and are not written to the file.
                    if (resType == ServersResponseType.ServersResponseDownload)
                    {
                        outputFileStream.Write(data, 0, len);

                        doneSize += len;
                        if (funcProgress != null)
                        {
                            ProgressInfo progressInfo = new ProgressInfo
                            {
                                TotalSize = totalSize,
                                DoneSize = doneSize,
                                CurrObjName = ""
                            };
                            funcProgress.Invoke(progressInfo);
                        }
                    }
                }
                else
                {
                    startOffset = startOffset + len;
                    for (int i = 0; i < len; i++)
                    {
                        // ReadingStart: preByte steps through the opening tag, and any byte that
                        // breaks the sequence resets it to the first byte. On the final '>',
                        // memSrt is rewound and key collection starts; bytes outside tags are
                        // skipped.
                        if (readState == ReadState.ReadingStart)
                        {
                            if (preByte == tag_s && data[i] == tag_s)
                                preByte = tag_p;
                            else if (preByte == tag_p && (data[i] == tag_p || data[i] == tag_P))
                                preByte = tag_e;
                            else if (preByte == tag_e && data[i] == tag_e)
                            {
                                memSrt.Seek(0, SeekOrigin.Begin);
                                readState = ReadState.ReadingKey;
                                preByte = tag_m;
                                continue;
                            }
                            else
                                preByte = tag_s;
                        }
                        else if (readState == ReadState.ReadingKey)
                        {
                            // ReadingKey: everything up to the first '=' is the key. The key is
                            // Position bytes long because memSrt was rewound, not truncated.
                            if (preByte == tag_m && data[i] == tag_m)
                            {
                                bytes = new byte[memSrt.Position];
                                memSrt.Seek(0, SeekOrigin.Begin);
                                memSrt.Read(bytes, 0, bytes.Length);
                                memSrt.Seek(0, SeekOrigin.Begin);

                                keyStr = Encoding.UTF8.GetString(bytes, 0, bytes.Length);

                                readState = ReadState.ReadingValue;
                                preByte = tag_s;
                            }
                            else
                            {
                                memSrt.WriteByte(data[i]);
                            }
                        }
                        else if (readState == ReadState.ReadingValue)
                        {
                            // ReadingValue: every byte, tag bytes included, is written to memSrt
                            // while preByte tracks the closing tag. When its '>' arrives the
                            // buffer ends in the three tag bytes, which are cut off. Example: for
                            // <p>RETURN_STATUS=OK</p> the key is RETURN_STATUS, memSrt holds OK</p
                            // at the '>', and OK is stored.
                            if (preByte == tag_s && data[i] == tag_s)
                                preByte = tag_e2;
                            else if (preByte == tag_e2 && data[i] == tag_e2)
                                preByte = tag_p;
                            else if (preByte == tag_p && (data[i] == tag_p || data[i] == tag_P))
                                preByte = tag_e;
                            else if (preByte == tag_e && data[i] == tag_e)
                            {

                                bytes = new byte[memSrt.Position];
                                memSrt.Seek(0, SeekOrigin.Begin);
                                memSrt.Read(bytes, 0, bytes.Length);
                                memSrt.Seek(0, SeekOrigin.Begin);

                                valStr = Encoding.UTF8.GetString(bytes, 0, bytes.Length);

                                if (valStr.Length >= 3)
                                {
                                    valStr = valStr.Substring(0, valStr.Length - 3);//the last 3 characters are: </p
                                }

                                readState = ReadState.ReadingStart;
                                preByte = tag_s;
                                // Key and value are trimmed, so whitespace or line breaks around
                                // them in the reply are dropped.
                                putKeyValue(keyStr.Trim(), valStr.Trim());
                            }
                            else
                                preByte = tag_s;

                            // This also writes the final '>' after the pair is stored. That byte
                            // is discarded because the next opening tag rewinds memSrt.
                            memSrt.WriteByte(data[i]);
                        }
                    }
                }
            }
            if (memSrt != null)
            {
                memSrt.Close();
                memSrt.Dispose();
            }
        }

        /// <summary>
        /// Subclasses build their URL and body here and start the exchange with BeginSendRequest.
        /// </summary>
        public abstract void SendRequestToServer();
        protected void BeginSendRequest(String url, String _postData)
        {
            BeginSendRequest(url, _postData, null, null, null);
        }

        /// <summary>
        /// Stores the request inputs in fields for the callbacks, then starts the request without
        /// waiting. It uses POST when there is a body or a file list: multipart with the tag
        /// boundary when files is non-null, URL-encoded otherwise. It uses GET in all other cases.
        /// </summary>
        protected void BeginSendRequest(String url, String _postData, List<UploadFileInfo> _files, Stream _outputFileStream, Action<ProgressInfo> _funcProgress)
        {
            this.postData = _postData;
            this.files = _files;
            this.outputFileStream = _outputFileStream;
            this.funcProgress = _funcProgress;
            // A fresh fRet is created per request; the callbacks fill it and pass it to
            // EndRequestToServer.
            fRet = new FuncResult<bool>();
            WebRequest myWebRequest = null;
            Boolean endRequest = false;
            try
            {
                Uri u = new Uri(url);
                myWebRequest = WebRequest.Create(u);
                myWebRequest.Headers["UserAgent"] = "WellaNo DotNetPlatform Client";
                myWebRequest.Headers["x-os"] = "Windows Mobile";
                myWebRequest.Headers["x-dotnetversion"] = "Windows Mobile";
                Boolean needToSendForm = false;
                if ((!string.IsNullOrEmpty(this.postData)) || this.files != null)
                {
                    myWebRequest.Method = "POST";
                    if (this.files != null)
                        myWebRequest.ContentType = "multipart/form-data; boundary=" + tag;
                    else
                        myWebRequest.ContentType = "application/x-www-form-urlencoded";
                    needToSendForm = true;
                }
                else
                {
                    myWebRequest.Method = "GET";
                }
                // A body means waiting for the request stream first; GetRequestStreamCallback then
                // requests the response itself.
                if (needToSendForm)
                {
                    AsyncCallback getRequestStreamCallback = new AsyncCallback(GetRequestStreamCallback);
                    myWebRequest.BeginGetRequestStream(getRequestStreamCallback, myWebRequest);
                }
                else
                {
                    myWebRequest.BeginGetResponse(new AsyncCallback(GetResponseCallback), myWebRequest);
                }
            }
            catch (IOException e)
            {
                fRet.Result = false;
                fRet.Description = e.Message;
                endRequest = true;
            }
            catch (TimeoutException e)
            {
                fRet.Result = false;
                fRet.Description = e.Message;
                endRequest = true;
            }
            catch (Exception e)
            {
                fRet.Result = false;
                fRet.Description = e.Message;
                endRequest = true;
            }

            // Failures during setup, such as a malformed URL, end the request here, synchronously
            // on the calling thread and with no callback scheduled.
            if (endRequest)
            {
                EndRequestToServer(fRet);
            }
        }


        /// <summary>
        /// The buffer, read length and progress counters are shared by the upload and download
        /// code, and fRet is the result of the request in flight. Because these are instance
        /// fields, an instance carries one request at a time.
        /// </summary>
        private Byte[] data;
        private Int32 len;
        private long totalSize;
        private long doneSize;
        FuncResult<Boolean> fRet;
        /// <summary>
        /// Runs when the request stream is ready: it writes the body, closes the stream, then asks
        /// for the response. On any error it reports through EndRequestToServer and never asks for
        /// the response.
        /// </summary>
        private void GetRequestStreamCallback(IAsyncResult asynchronousResult)
        {
            Stream reqStream = null;
            WebRequest myWebRequest = null;
            Boolean isRequestError = false;
            try
            {
                myWebRequest = (WebRequest)asynchronousResult.AsyncState;
                reqStream = myWebRequest.EndGetRequestStream(asynchronousResult);
                WriteRequestStream(reqStream);
            }
            catch (TimeoutException)
            {
                isRequestError = true;
                fRet.Result = false;
                fRet.Description = DictUtil.GetResource("API.Network.Error");
                EndRequestToServer(fRet);
            }
            catch (Exception e)
            {
                isRequestError = true;
                // A new FuncResult replaces fRet here, while the timeout branch reuses the
                // existing one.
                fRet = new FuncResult<Boolean>();
                fRet.Result = false;
                fRet.Description = e.Message;
                EndRequestToServer(fRet);
            }
            finally
            {
                // Closing the request stream finishes the body; this happens before
                // BeginGetResponse below.
                if (reqStream != null)
                {
                    reqStream.Close();
                    reqStream.Dispose();
                }
            }
            if (!isRequestError)
            {
                myWebRequest.BeginGetResponse(new AsyncCallback(GetResponseCallback), myWebRequest);
            }
        }

        /// <summary>
        /// Reads the reply into mapResults or the download stream. Success is reported only if
        /// reading finished without an exception. HTTP error statuses arrive as WebException with
        /// that exception's message. EndRequestToServer is called after the response and its stream
        /// are closed.
        /// </summary>
        void GetResponseCallback(IAsyncResult asynchronousResult)
        {
            WebResponse response = null;
            Stream responseStream = null;
            
            try
            {
                WebRequest myWebRequest = (WebRequest)asynchronousResult.AsyncState;

                response = myWebRequest.EndGetResponse(asynchronousResult);

                responseStream = response.GetResponseStream();
                // ContentLength becomes the progress total; it is -1 when the server sends no
                // length.
                long totalSize = response.ContentLength;

                ReadResponseStream(responseStream, totalSize);

                fRet.Result = true;
            }
            catch (TimeoutException)
            {
                fRet.Result = false;
                fRet.Description = DictUtil.GetResource("API.Network.Error");
            }
            catch (WebException e)
            {
                fRet.Result = false;
                fRet.Description = e.Message;
            }
            catch (Exception e)
            {
                fRet.Result = false;
                fRet.Description = e.Message;
            }
            finally
            {
                if (response != null)
                    response.Close();
                if (responseStream != null)
                {
                    responseStream.Close();
                    responseStream.Dispose();
                }
            }
            EndRequestToServer(fRet);
        }

        /// <summary>
        /// Receives the outcome on each shown path; on success, mapResults already holds the parsed
        /// pairs.
        /// </summary>
        protected abstract void EndRequestToServer(FuncResult<bool> fRet);
    }
}
