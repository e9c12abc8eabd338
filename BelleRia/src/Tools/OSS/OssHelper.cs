/*
 * Stores and fetches objects in a bucket on either Alibaba Cloud OSS or Amazon S3, choosing the
 * backend from a server type that the nested OssConfig reads from system parameters. The static
 * constructor builds only the client for the configured type. Each transfer method then switches
 * on OssConfig.ossType. For the None type it picks S3 when the endpoint contains "amazonaws" and
 * OSS otherwise, builds that client through LoadConfig, and jumps to the matching case with goto.
 * Downloads copy the object body in chunks into an ASP.NET HttpResponse, a local file, a GDI+
 * Image or a returned stream, while UploadToPreviewServer forwards an object as a
 * multipart/form-data POST whose fields GetHeadContent builds. The two clients and all settings
 * are static, so every request in the process shares them.
 */
using System.IO;
using Aliyun.OpenServices.OpenStorageService;

namespace BelleRia.Tools.OSS
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Text;
    using System.IO;
    using System.IO.Compression;
    using System.Net;
    using BelleRia.Ado;
    using BelleRia.Base;
    using System.Web;
    using System.Net.Security;
    using System.Security.Cryptography.X509Certificates;
    using Amazon.S3;
    using Amazon.S3.Model;
    using Amazon;
    public sealed class OssHelper
    {
        /// <summary>
        /// 上传对象客户端，阿里的endpoint 存储桶
        /// </summary>
        private static OssClient client = null;
        // 初始化服务客户端并配置Endpoint
        private static AmazonS3Client awsclient = null;

        //是否初始化
        private static int _IsInit = -1;
        //默认预览任务前缀
        private static string PreFolder
        {
            get;
            set;
        }
        /// <summary>
        /// Runs once, before the first use of any OssHelper member. If building a client throws
        /// here, the type fails to initialize and every later use of OssHelper throws as well.
        /// </summary>
        static OssHelper()
        {
            GetUploadConfig();
        }

        /// <summary>
        /// 是否初始化
        /// </summary>
        public static bool IsInit
        {
            get
            {
                return _IsInit >= 0;
            }
        }


        //初始化客户端
        private static void GetUploadConfig()
        {
            // Builds only the client for the configured type, and only while that client is still
            // null, so repeated calls reuse the existing client. When the type is None or any
            // other value, neither client is created here, and a None branch later has to build
            // one through LoadConfig.
            switch (OssConfig.ossType)
            {
                case (int)ServerType.阿里云OSS:
                    //是否创建客户端
                    if (client == null)
                    {
                        client = OssClientProvider.GetOssClient(OssConfig.Endpoint, OssConfig.AccessId, OssConfig.AccessKey);
                    }
                    break;
                case (int)ServerType.亚马逊S3:
                    //是否创建客户端
                    if (awsclient == null)
                    {
                        string awsAccessKey = OssConfig.AccessId;
                        string awsSecretKey = OssConfig.AccessKey;
                        // Setting ServiceURL to the configured endpoint points the SDK at that
                        // host rather than at a region's default address.
                        AmazonS3Config awsconfig = new AmazonS3Config();
                        awsconfig.ServiceURL = OssConfig.Endpoint;
                        awsclient = new AmazonS3Client(awsAccessKey, awsSecretKey, awsconfig);
                    }
                    break;
            }
        }
        /// <summary>
        /// 上传对象客户端，阿里的endpoint 存储桶
        /// </summary>
        private static void LoadConfig(int ossType = (int)ServerType.None)
        {
            // Uses the same creation logic as GetUploadConfig, but the backend comes from the
            // argument instead of OssConfig.ossType. This lets the None branches of the download
            // methods build a client that the static constructor skipped. With the default None it
            // does nothing.
            switch (ossType)
            {
                case (int)ServerType.阿里云OSS:
                    //是否创建客户端
                    if (client == null)
                    {
                        client = OssClientProvider.GetOssClient(OssConfig.Endpoint, OssConfig.AccessId, OssConfig.AccessKey);
                    }
                    break;
                case (int)ServerType.亚马逊S3:
                    //是否创建客户端
                    if (awsclient == null)
                    {
                        string awsAccessKey = OssConfig.AccessId;
                        string awsSecretKey = OssConfig.AccessKey;
                        AmazonS3Config awsconfig = new AmazonS3Config();
                        awsconfig.ServiceURL = OssConfig.Endpoint;
                        awsclient = new AmazonS3Client(awsAccessKey, awsSecretKey, awsconfig);
                    }
                    break;
            }
        }
        #region 基础操作

        #region 文件上传

        /// <summary>
        /// 文件上传，需要客户端提供的文件流形式
        /// 大文件不适用
        /// </summary>
        public static PutObjectResult Upload(string url, string filePath)
        {
            // The using block closes the file only after the upload call has returned, so the
            // stream stays open for the whole transfer.
            using (Stream fs = File.OpenRead(filePath))
            {
                return Upload(url, fs);
            }
        }

        /// <summary>
        /// 文件上传，需要客户端提供的文件流形式
        /// 大文件不适用
        /// </summary>
        public static PutObjectResult Upload(string url, Stream fs)
        {
            // Sends the whole stream in one request through the OSS client without checking the
            // configured type. The client must already exist, built either by the static
            // constructor for the OSS type or by LoadConfig.
            return client.PutObject(OssConfig.BucketName, url, fs);
        }

        /// <summary>
        /// 文件上传，需要客户端提供的文件流形式
        /// </summary>
        public static PutObjectResponse AwsUpload(string url, string filePath)
        {
            using (Stream fs = File.OpenRead(filePath))
            {
                // Same as the OSS file overload, but the file is sent through the S3 client, which
                // must already exist.
                return AwsUpload(url, fs);
            }
        }

        /// <summary>
        /// 文件上传，需要客户端提供的文件流形式
        /// </summary>
        public static PutObjectResponse AwsUpload(string url, Stream fs)
        {
            // Sends the whole stream in one request and stores it under url as the key in the
            // configured bucket.
            PutObjectRequest request = new PutObjectRequest
            {
                BucketName = OssConfig.BucketName,
                CannedACL = S3CannedACL.PublicRead,//允许公共读
                Key = url,
                InputStream = fs
            };
            return awsclient.PutObject(request);
        }
        /// <summary>
        /// 不同模式上传方式
        /// </summary>
        public static void UploadFile(string url, Stream fs)
        {
            // Dispatches on the configured type, and the results of the per-backend calls are
            // dropped. The switch has no None or default branch, so with any other type nothing is
            // uploaded and no error is raised.
            switch (OssConfig.ossType)
            {
                case (int)ServerType.阿里云OSS:
                    OssHelper.Upload(url, fs);
                    break;
                case (int)ServerType.亚马逊S3:
                    OssHelper.AwsUpload(url, fs);
                    break;
            }
        }
        /// <summary>
        /// 分块上传
        /// </summary>
        /// <param name="fis"></param>
        /// <returns></returns>
        public static string UploadPart(string url, Stream fis)
        {
            // Runs a multipart upload in three steps on either backend. First it initiates the
            // upload to get an UploadId, then it sends each slice as a numbered part while
            // collecting its ETag, and finally it completes the upload with the ETag list so the
            // service joins the parts in order. The stream must be seekable and report Length,
            // because every part sets Position. For None or any other type it returns an empty
            // string without uploading.
            switch (OssConfig.ossType)
            {
                case (int)ServerType.阿里云OSS:
                    #region 阿里文件上传方式
                    // 创建InitiateMultipartUploadRequest对象。
                    Aliyun.OpenServices.OpenStorageService.InitiateMultipartUploadRequest initiateMultipartUploadRequest = new Aliyun.OpenServices.OpenStorageService.InitiateMultipartUploadRequest(OssConfig.BucketName, url);

                    // 初始化分片。
                    InitiateMultipartUploadResult initResult = client.InitiateMultipartUpload(initiateMultipartUploadRequest);

                    // 上传文件。
                    int partSize = 1 * 1024 * 1024; // 设置切片大小为1 MB
                    long fileSize = fis.Length;
                    // Integer division gives the number of full slices, and the loop runs to
                    // partCount inclusive so the remainder becomes the last part. Example: a 2.5
                    // MB stream with 1 MB slices gives partCount 2 and parts of 1 MB, 1 MB and 0.5
                    // MB, numbered 1 to 3.
                    int partCount = (int)(fileSize / partSize);                   // 获取文件分块数量
                    List<Aliyun.OpenServices.OpenStorageService.PartETag> partETags = new List<Aliyun.OpenServices.OpenStorageService.PartETag>(); //partETags是PartETag的集合。PartETag由分片的ETag和分片号组成。 
                    for (int i = 0; i <= partCount; i++)
                    {
                        // 定位到本次上传切片的位置。
                        long startPos = (long)0 + (((long)partSize) * (long)i);

                        // Every part request reads from the same stream at its current position,
                        // so the position is reset to this slice's offset before each part.
                        // PartSize then limits how many bytes are taken from there.
                        fis.Position = startPos;

                        // 计算本次上传的切片大小，最后一片为剩余的数据大小。
                        long skipBytes = (partSize < (fileSize - startPos)) ? partSize : (fileSize - startPos);

                        // 创建UploadPartRequest，上传分片。
                        Aliyun.OpenServices.OpenStorageService.UploadPartRequest uploadPartRequest = new Aliyun.OpenServices.OpenStorageService.UploadPartRequest(OssConfig.BucketName, url, initResult.UploadId);
                        uploadPartRequest.InputStream = fis;
                        uploadPartRequest.PartSize = skipBytes;
                        // Part numbers start at 1, so slice i is sent as part i+1.
                        uploadPartRequest.PartNumber = (i + 1);
                        UploadPartResult uploadPartResult = client.UploadPart(uploadPartRequest);

                        // 将返回的PartETag保存到List中。
                        partETags.Add(uploadPartResult.PartETag);
                    }

                    // 创建CompleteMultipartUploadRequest对象。
                    // 在执行完成分片上传操作时，需要提供所有有效的partETags。OSS收到提交的partETags后，会逐一验证每个分片的有效性。当所有的数据分片验证通过后，OSS将把这些分片组合成一个完整的文件。
                    Aliyun.OpenServices.OpenStorageService.CompleteMultipartUploadRequest completeMultipartUploadRequest = new Aliyun.OpenServices.OpenStorageService.CompleteMultipartUploadRequest(OssConfig.BucketName, url, initResult.UploadId);
                    foreach (var partETag in partETags)
                    {
                        completeMultipartUploadRequest.PartETags.Add(partETag);
                    }

                    // 完成上传。
                    CompleteMultipartUploadResult completeResult = client.CompleteMultipartUpload(completeMultipartUploadRequest);

                    // Returns the ETag the service reports for the assembled object.
                    return completeResult.ETag;
                    #endregion
                case (int)ServerType.亚马逊S3:
                    //先初始化
                    //初始化上传头协议示例
                    var initiateMultipartUploadRequest2 = new Amazon.S3.Model.InitiateMultipartUploadRequest()
                    {
                        BucketName = OssConfig.BucketName,
                        Key = url
                    };

                    var initiateMultipartUploadResponse2 = awsclient.InitiateMultipartUpload(initiateMultipartUploadRequest2);
                    //分块
                    int partSize2 = 5 * 1024 * 1024; // 设置切片大小为5 MB
                    long fileSize2 = fis.Length;
                    int partCount2 = (int)(fileSize2 / partSize2);                   // 获取文件分块数量
                    List<Amazon.S3.Model.PartETag> partETags2 = new List<Amazon.S3.Model.PartETag>(); //partETags是PartETag的集合。PartETag由分片的ETag和分片号组成。 
                    for (int i = 0; i <= partCount2; i++)
                    {
                        // 定位到本次上传切片的位置。
                        long startPos = (long)0 + (((long)partSize2) * (long)i);

                        // As in the OSS branch, the shared stream must be moved to this slice's
                        // offset before the part is sent.
                        fis.Position = startPos;

                        // 计算本次上传的切片大小，最后一片为剩余的数据大小。
                        long skipBytes = (partSize2 < (fileSize2 - startPos)) ? partSize2 : (fileSize2 - startPos);

                        // 创建UploadPartRequest，上传分片。
                        var uploadPartRequest2 = new Amazon.S3.Model.UploadPartRequest()
                        {
                            BucketName = OssConfig.BucketName,
                            Key = url,
                            UploadId = initiateMultipartUploadResponse2.UploadId

                        };
                        uploadPartRequest2.InputStream = fis;
                        uploadPartRequest2.PartSize = skipBytes;
                        uploadPartRequest2.PartNumber = (i + 1);
                        Amazon.S3.Model.UploadPartResponse uploadPartResult2 = awsclient.UploadPart(uploadPartRequest2);

                        // 将返回的PartETag保存到List中。
                        partETags2.Add(new Amazon.S3.Model.PartETag(uploadPartResult2.PartNumber, uploadPartResult2.ETag));
                    }
                    // 完成上传。
                    var completeMultipartUploadRequest2 = new Amazon.S3.Model.CompleteMultipartUploadRequest()
                    {
                        BucketName = OssConfig.BucketName,
                        Key = url,
                        UploadId = initiateMultipartUploadResponse2.UploadId
                    };
                    foreach (Amazon.S3.Model.PartETag partETag in partETags2)
                    {
                        completeMultipartUploadRequest2.PartETags.Add(partETag);
                    }
                    Amazon.S3.Model.CompleteMultipartUploadResponse completeResult2 = awsclient.CompleteMultipartUpload(completeMultipartUploadRequest2);

                    // Returns the ETag S3 reports for the completed object.
                    return completeResult2.ETag;
                default:
                    return string.Empty;
            }
        }
        #endregion

        /// <summary>
        /// 下载流 
        /// </summary>
        /// <param name="url"></param>
        /// <param name="FileName"></param>
        /// <param name="Response"></param>
        /// <param name="IsEnd"></param>
        public static void Download(string BucketName, long FileSize, string url, string FileName, HttpResponse Response, bool IsEnd = true, bool IsAndroid = false)
        {
            // A null or empty bucket name falls back to the configured bucket.
            if (string.IsNullOrEmpty(BucketName))
            {
                BucketName = OssConfig.BucketName;
            }
            // Content-Length comes from the caller's FileSize, not from the stored object's
            // metadata, so the two must agree for the browser to accept the body as complete.
            Response.AddHeader("Content-Length", FileSize.ToString());
            string ContentType = "application/octet-stream";
            //处理安卓兼容性
            if (IsAndroid)
            {
                // For Android clients the content type is derived from the file name instead of
                // the generic binary type.
                ContentType = SystemFile.GetResponseContentType(FileName);
            }
            string stringDown = SystemFile.GetDownloadFileName(FileName);
            Response.ContentType = ContentType;
            // The attachment disposition makes the browser save the body under the prepared file
            // name instead of showing it inline.
            Response.AddHeader("Content-Disposition", "attachment;filename=" + stringDown);
            switch (OssConfig.ossType)
            {
                case (int)ServerType.阿里云OSS:
                    #region 阿里下载方式
                    // 获取Object，返回结果为OssObject对象。
                    OssObject obj = client.GetObject(BucketName, url);

                    // Holds the bytes still expected. The loop below ends when this reaches zero,
                    // when a read returns no bytes, or when the browser disconnects.
                    int dataReadLength = (int)obj.Metadata.ContentLength;

                    // 设置缓冲大小
                    int BufferLength = 10000;

                    //对象内容的输入流，可以从中读取对象内容。用完后一定要关闭。
                    byte[] BufferDate = new byte[BufferLength];

                    int NumRead = 0;
                    try
                    {
                        while (dataReadLength > 0 && Response.IsClientConnected)
                        {
                            // Each pass forwards at most 10000 bytes and flushes them at once, so
                            // memory use stays at one buffer. Example: a 25000-byte object goes
                            // out in reads of 10000, 10000 and 5000 bytes when every read fills
                            // the buffer.
                            int n = obj.Content.Read(BufferDate, 0, BufferLength);
                            if (n <= 0) break;
                            Response.OutputStream.Write(BufferDate, 0, n);
                            Response.Flush();
                            NumRead = NumRead + n;
                            dataReadLength = dataReadLength - n;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure in the middle of the stream is written into the response body
                        // as text after any bytes already sent, so the browser receives the
                        // message appended to a partial file.
                        Response.Write(ex.Message);
                    }
                    finally
                    {
                        BufferDate = null;
                        // The object is disposed in every outcome of the copy loop.
                        obj.Dispose();
                    }
                    break;
                #endregion
                case (int)ServerType.亚马逊S3:
                    #region 亚马逊下载方式
                    var request2 = new GetObjectRequest
                    {
                        BucketName = BucketName,
                        Key = url
                    };

                    var response2 = awsclient.GetObject(request2);

                    // The S3 branch performs the same chunked copy as the OSS branch, reading from
                    // the S3 response stream.
                    int dataReadLength2 = (int)response2.ContentLength;

                    // 设置缓冲大小
                    int BufferLength2 = 10000;

                    byte[] BufferDate2 = new byte[BufferLength2];

                    int NumRead2 = 0;
                    try
                    {
                        while (dataReadLength2 > 0 && Response.IsClientConnected)
                        {
                            int n = response2.ResponseStream.Read(BufferDate2, 0, BufferLength2);
                            if (n <= 0) break;
                            Response.OutputStream.Write(BufferDate2, 0, n);
                            Response.Flush();
                            NumRead2 = NumRead2 + n;
                            dataReadLength2 = dataReadLength2 - n;
                        }
                    }
                    catch (Exception ex)
                    {
                        Response.Write(ex.Message);
                    }
                    finally
                    {
                        BufferDate2 = null;
                        response2.Dispose();
                    }
                    break;
                #endregion
                // The None type sends endpoints containing "amazonaws" to the S3 branch and all
                // others to OSS. LoadConfig builds the client first, because the static
                // constructor created none for this type.
                case (int)ServerType.None:
                    //暂时使用临时变量
                    if (OssHelper.OssConfig.Endpoint.Contains("amazonaws"))
                    {
                        LoadConfig((int)ServerType.亚马逊S3);
                        // goto case enters the chosen section with the same locals, and the
                        // headers already set before the switch are not written again.
                        goto case (int)ServerType.亚马逊S3;
                    }
                    else
                    {
                        //加载配置并初始化
                        LoadConfig((int)ServerType.阿里云OSS);
                        goto case (int)ServerType.阿里云OSS;
                    }
            }
            //初始化超时
            BelleRia.Tools.FileUoload.InitMoney();
            // Response.End stops the page after the download. Pass IsEnd false when the caller
            // still has to write to or finish the response itself.
            if (IsEnd) Response.End();
        }

        /// <summary>
        /// 直接生成图片
        /// </summary>
        /// <param name="url"></param>
        public static Image LoadImage(string BucketName, string url)
        {
            if (string.IsNullOrEmpty(BucketName))
            {
                BucketName = OssConfig.BucketName;
            }
            try
            {
                // Each branch reads the whole object into a buffer sized from its content length,
                // capped at Int32.MaxValue, and decodes the buffer into an Image.
                MemoryStream stream = null;
                int NumRead = 0;
                int dataReadLength = 0;
                byte[] buffer;
                int length;
                //图片就不考虑重定向地址获取了
                switch (OssConfig.ossType)
                {
                    case (int)ServerType.阿里云OSS:
                        #region 阿里下载方式
                        OssObject obj = client.GetObject(BucketName, url);
                        dataReadLength = (int)Math.Min(obj.Metadata.ContentLength, Int32.MaxValue);
                        buffer = new byte[dataReadLength];
                        while (dataReadLength > 0)
                        {
                            // Each read lands at offset NumRead and asks only for the bytes still
                            // missing, so the buffer fills in order. Example: for 30000 bytes, a
                            // first read of 8192 leaves 21808 to be read starting at offset 8192.
                            length = obj.Content.Read(buffer, NumRead, dataReadLength);
                            if (length <= 0) break;
                            NumRead += length;
                            dataReadLength -= length;
                        }
                        // The MemoryStream is not disposed, because Image.FromStream needs its
                        // stream to stay open for as long as the image is in use.
                        stream = new MemoryStream(buffer);
                        buffer = null;
                        obj.Dispose();
                        return Image.FromStream(stream);
                    #endregion
                    case (int)ServerType.亚马逊S3:
                        #region 亚马逊下载方式
                        var request2 = new GetObjectRequest
                        {
                            BucketName = BucketName,
                            Key = url
                        };

                        var response2 = awsclient.GetObject(request2);
                        // Uses the same size cap and fill loop as the OSS branch, reading from the
                        // S3 response stream.
                        dataReadLength = (int)Math.Min(response2.ContentLength, Int32.MaxValue);
                        buffer = new byte[dataReadLength];
                        while (dataReadLength > 0)
                        {
                            length = response2.ResponseStream.Read(buffer, NumRead, dataReadLength);
                            if (length <= 0) break;
                            NumRead += length;
                            dataReadLength -= length;
                        }
                        stream = new MemoryStream(buffer);
                        buffer = null;
                        response2.Dispose();
                        return Image.FromStream(stream);
                    #endregion
                    // Uses the same backend choice as Download when the type is None: S3 for
                    // endpoints containing "amazonaws", OSS otherwise.
                    case (int)ServerType.None:
                        //暂时使用临时变量
                        if (OssHelper.OssConfig.Endpoint.Contains("amazonaws"))
                        {
                            LoadConfig((int)ServerType.亚马逊S3);
                            goto case (int)ServerType.亚马逊S3;
                        }
                        else
                        {
                            //加载配置并初始化
                            LoadConfig((int)ServerType.阿里云OSS);
                            goto case (int)ServerType.阿里云OSS;
                        }
                }
            }
            catch (Exception thr)
            {
                // Any failure is rethrown as a plain Exception carrying only the message, so
                // callers cannot catch it by the original exception type.
                throw new Exception(thr.Message);
            }
            finally
            {
                //初始化超时
                BelleRia.Tools.FileUoload.InitMoney();
            }
            // Reached only when ossType matches none of the cases, since None always jumps into
            // one of the two backends.
            return null;
        }
        /// <summary>
        /// 直接生成JPEG图片
        /// </summary>
        /// <param name="url"></param>
        /// <param name="Response"></param>
        public static void DrawJpeg(string BucketName, string url, HttpResponse Response)
        {
            if (string.IsNullOrEmpty(BucketName))
            {
                BucketName = OssConfig.BucketName;
            }
            // Clear drops anything already buffered, so only image bytes follow the JPEG content
            // type.
            Response.Clear();
            Response.ContentType = "image/Jpeg";
            try
            {
                //图片就不考虑重定向地址获取了
                switch (OssConfig.ossType)
                {
                    case (int)ServerType.阿里云OSS:
                        #region 阿里下载方式
                        OssObject obj = client.GetObject(BucketName, url);
                        int NumRead = 0;
                        int dataReadLength = (int)Math.Min(obj.Metadata.ContentLength, Int32.MaxValue);
                        // The buffer holds the whole object, while each newly read chunk is also
                        // sent to the browser straight away.
                        byte[] buffer = new byte[dataReadLength];
                        while (dataReadLength > 0 && Response.IsClientConnected)
                        {
                            int length = obj.Content.Read(buffer, NumRead, dataReadLength);
                            if (length <= 0) break;
                            // Only the bytes just read are copied out and sent, because
                            // BinaryWrite writes a whole array. Example: with NumRead at 8192 and
                            // a read of 4096 bytes, bytes 8192 to 12287 go out as a 4096-byte
                            // array.
                            byte[] tempbuffer = new byte[length];
                            //复制部分数组作为一个新的数组返回
                            Array.Copy(buffer, NumRead, tempbuffer, 0, length);
                            Response.BinaryWrite(tempbuffer);
                            Response.Flush();
                            tempbuffer = null;
                            NumRead += length;
                            dataReadLength -= length;
                        }
                        buffer = null;
                        obj.Dispose();
                        break;
                    #endregion
                    case (int)ServerType.亚马逊S3:
                        #region 亚马逊下载方式
                        var request2 = new GetObjectRequest
                        {
                            BucketName = BucketName,
                            Key = url
                        };

                        var response2 = awsclient.GetObject(request2);
                        // NumRead, dataReadLength and buffer were declared in the OSS section.
                        // Switch sections share one scope, so they are only assigned here.
                        NumRead = 0;
                        dataReadLength = (int)Math.Min(response2.ContentLength, Int32.MaxValue);
                        buffer = new byte[dataReadLength];
                        while (dataReadLength > 0 && Response.IsClientConnected)
                        {
                            int length = response2.ResponseStream.Read(buffer, NumRead, dataReadLength);
                            if (length <= 0) break;
                            byte[] tempbuffer = new byte[length];
                            //复制部分数组作为一个新的数组返回
                            Array.Copy(buffer, NumRead, tempbuffer, 0, length);
                            Response.BinaryWrite(tempbuffer);
                            Response.Flush();
                            tempbuffer = null;
                            NumRead += length;
                            dataReadLength -= length;
                        }
                        buffer = null;
                        response2.Dispose();
                        break;
                    #endregion
                    case (int)ServerType.None:
                        //暂时使用临时变量
                        if (OssHelper.OssConfig.Endpoint.Contains("amazonaws"))
                        {
                            LoadConfig((int)ServerType.亚马逊S3);
                            goto case (int)ServerType.亚马逊S3;
                        }
                        else
                        {
                            //加载配置并初始化
                            LoadConfig((int)ServerType.阿里云OSS);
                            goto case (int)ServerType.阿里云OSS;
                        }
                }
            }
            catch (Exception thr)
            {
                throw new Exception(thr.Message);
            }
            finally
            {
                //初始化超时
                BelleRia.Tools.FileUoload.InitMoney();
            }
            // Reached after the finally block. Response.End ends the page once the image has been
            // sent.
            Response.End();
        }
        /// <summary>
        /// 直接生成流，指定保存弄目录，且必须是网站目录
        /// </summary>
        /// <param name="url"></param>
        /// <param name="path"></param>
        /// <param name="Response"></param>
        public static void DrawJpeg(string BucketName, string url, string path, HttpResponse Response)
        {
            if (string.IsNullOrEmpty(BucketName))
            {
                BucketName = OssConfig.BucketName;
            }
            Response.Clear();
            Response.ContentType = "image/Jpeg";
            // The object key is appended to the given folder, so slashes in the key become local
            // subfolders. If url is rooted, Path.Combine returns url alone.
            string DownTo = System.IO.Path.Combine(path, url);
            string DirectFile = System.IO.Path.GetDirectoryName(DownTo);
            if (!System.IO.Directory.Exists(DirectFile))
            {
                System.IO.Directory.CreateDirectory(DirectFile);
            }
            // FileMode.Create replaces any existing file of that name. The file is closed in the
            // finally block below.
            FileStream downfile = new System.IO.FileStream(DownTo, System.IO.FileMode.Create);
            try
            {
                //图片就不考虑重定向地址获取了
                switch (OssConfig.ossType)
                {
                    case (int)ServerType.阿里云OSS:
                        #region 阿里下载方式
                        OssObject obj = client.GetObject(BucketName, url);
                        int NumRead = 0;
                        int dataReadLength = (int)Math.Min(obj.Metadata.ContentLength, Int32.MaxValue);
                        byte[] buffer = new byte[dataReadLength];
                        // The local file and the response receive each chunk in the same pass.
                        // Because the loop also stops when the browser disconnects, the saved file
                        // can be shorter than the object.
                        while (dataReadLength > 0 && Response.IsClientConnected)
                        {
                            int length = obj.Content.Read(buffer, NumRead, dataReadLength);
                            if (length <= 0) break;
                            byte[] tempbuffer = new byte[length];
                            //复制部分数组作为一个新的数组返回
                            Array.Copy(buffer, NumRead, tempbuffer, 0, length);
                            downfile.Write(tempbuffer, 0, length);
                            Response.BinaryWrite(tempbuffer);
                            Response.Flush();
                            tempbuffer = null;
                            NumRead += length;
                            dataReadLength -= length;
                        }
                        buffer = null;
                        obj.Dispose();

                        downfile.Flush();
                        break;
                    #endregion
                    case (int)ServerType.亚马逊S3:
                        #region 亚马逊下载方式
                        var request2 = new GetObjectRequest
                        {
                            BucketName = BucketName,
                            Key = url
                        };

                        var response2 = awsclient.GetObject(request2);
                        // These locals come from the OSS section's shared switch scope and are
                        // only reassigned here.
                        NumRead = 0;
                        dataReadLength = (int)Math.Min(response2.ContentLength, Int32.MaxValue);
                        buffer = new byte[dataReadLength];
                        while (dataReadLength > 0 && Response.IsClientConnected)
                        {
                            int length = response2.ResponseStream.Read(buffer, NumRead, dataReadLength);
                            if (length <= 0) break;
                            byte[] tempbuffer = new byte[length];
                            //复制部分数组作为一个新的数组返回
                            Array.Copy(buffer, NumRead, tempbuffer, 0, length);
                            downfile.Write(tempbuffer, 0, length);
                            Response.BinaryWrite(tempbuffer);
                            Response.Flush();
                            tempbuffer = null;
                            NumRead += length;
                            dataReadLength -= length;
                        }
                        buffer = null;
                        response2.Dispose();
                        downfile.Flush();
                        break;
                    #endregion
                    case (int)ServerType.None:
                        //暂时使用临时变量
                        if (OssHelper.OssConfig.Endpoint.Contains("amazonaws"))
                        {
                            LoadConfig((int)ServerType.亚马逊S3);
                            goto case (int)ServerType.亚马逊S3;
                        }
                        else
                        {
                            //加载配置并初始化
                            LoadConfig((int)ServerType.阿里云OSS);
                            goto case (int)ServerType.阿里云OSS;
                        }
                }
            }
            catch (Exception thr)
            {
                throw new Exception(thr.Message);
            }
            finally
            {
                //初始化超时
                BelleRia.Tools.FileUoload.InitMoney();
                // This runs on success and on failure, so a failed transfer still leaves the
                // possibly partial file on disk.
                if (downfile != null)
                    downfile.Close();
            }
            Response.End();
        }

        /// <summary>
        /// 生成流 只读文件
        /// </summary>
        /// <param name="url"></param>
        public static Stream DownloadFS(string BucketName, string url)
        {
            // Hands back the raw content stream without reading it, and the caller owns it and
            // must close it. The OSS branch goes through Download, which fills an empty bucket
            // name from the configuration. The S3 branch passes BucketName unchanged.
            switch (OssConfig.ossType)
            {
                case (int)ServerType.阿里云OSS:
                    return OssHelper.Download(BucketName, url).Content;
                case (int)ServerType.亚马逊S3:
                    var request2 = new GetObjectRequest
                    {
                        BucketName = BucketName,
                        Key = url
                    };

                    var response2 = awsclient.GetObject(request2);
                    return response2.ResponseStream;
                case (int)ServerType.None:
                    //暂时使用临时变量
                    if (OssHelper.OssConfig.Endpoint.Contains("amazonaws"))
                    {
                        LoadConfig((int)ServerType.亚马逊S3);
                        goto case (int)ServerType.亚马逊S3;
                    }
                    else
                    {
                        //加载配置并初始化
                        LoadConfig((int)ServerType.阿里云OSS);
                        goto case (int)ServerType.阿里云OSS;
                    }
                // Any type other than OSS, S3 or None yields null.
                default:
                    return null;
            }
        }
        /// <summary>
        /// 得到完整的OssObject
        /// </summary>
        /// <param name="bucketName"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public static OssObject Download(string bucketName, string url)
        {
            if (string.IsNullOrEmpty(bucketName))
            {
                bucketName = OssConfig.BucketName;
            }
            // Returns the whole OssObject, which the caller must dispose. It always uses the OSS
            // client, whatever type is configured.
            return client.GetObject(bucketName, url);
        }


        /// <summary>
        /// 获取下载地址
        /// </summary>
        /// <param name="bucketName"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GenerateDownloadUrl(string bucketName, string key, DateTime? expiration = null)
        {
            if (string.IsNullOrEmpty(bucketName))
            {
                bucketName = OssConfig.BucketName;
            }

            Uri uriObj = null;
            // Without an expiration the client's own default validity applies, and with one the
            // link stops working at that time. Only the OSS client is used, so it must already
            // exist.
            if (!expiration.HasValue)
            {
                uriObj = client.GeneratePresignedUri(bucketName, key);
            }
            else
            {
                uriObj = client.GeneratePresignedUri(bucketName, key, expiration.Value);
            }
            return uriObj.AbsoluteUri;
        }
        /// <summary>
        /// 在预览服务器上进行预览？
        /// </summary>
        /// <param name="url"></param>
        /// <param name="FileName"></param>
        /// <param name="Response"></param>
        public static ReturnCode UploadToPreviewServer(string BucketName, long FileSize, string url, string FileName, HttpResponse Response, bool IsAddWaterMark, bool IsMobileView, string isPrint, string isCopy , string Popups)
        {
            // Code starts at 100, which a successful call returns with Summary holding the preview
            // server's reply. The values -1, -2 and -3 mark a missing request, a non-OK status and
            // an exception while finishing the request.
            ReturnCode _RCode = new ReturnCode();
            _RCode.Code = 100;

            if (string.IsNullOrEmpty(BucketName))
            {
                BucketName = OssConfig.BucketName;
            }

            SystemParamValue _ParamValue = new SystemParamValue();
            //store ip:port
            string Store = _ParamValue.getParamValue("9010050005", "3");
            // Posts to the /upload path on the address read from the system parameters.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Store + "/upload");
            if (request == null)
            {
                _RCode.Code = -1;
                _RCode.Summary = "抱歉，预览失败，连接预览服务器发生错误";
                return _RCode;
            }

            // The boundary is the current tick count written in hexadecimal, so it changes from
            // call to call.
            string formDataBoundary = DateTime.Now.Ticks.ToString("X"); // 随机分隔线
            byte[] formData = Encoding.UTF8.GetBytes("\r\n--" + formDataBoundary + "\r\n");
            byte[] formEndData = Encoding.UTF8.GetBytes("\r\n--" + formDataBoundary + "--\r\n");

            // Method and Content-Type with the boundary must be set before GetRequestStream below,
            // because HttpWebRequest allows no header changes once the request stream is open.
            SetUploadRequest(request, formDataBoundary);

            //上传请求头构造
            StringBuilder sbHeader = GetHeadContent(formDataBoundary, FileName, IsAddWaterMark, IsMobileView,isPrint,isCopy,Popups);
            // These bytes hold every form field and end with the file part's header and blank
            // line, so the object bytes written next become the file content.
            byte[] formItemBytes = System.Text.Encoding.UTF8.GetBytes(sbHeader.ToString());

            Stream writeStream = request.GetRequestStream();
            writeStream.Write(formItemBytes, 0, formItemBytes.Length);


            //开始流文件传输
            HttpWebResponse response = null;
            int BufferLength = 10000;
            byte[] BufferDate = new byte[BufferLength];
            try
            {
                switch (OssConfig.ossType)
                {
                    case (int)ServerType.阿里云OSS:
                        #region 阿里下载方式
                        OssObject obj = client.GetObject(BucketName, url);
                        int dataReadLength = (int)obj.Metadata.ContentLength;
                        int NumRead = 0;
                        // Object bytes are copied in 10000-byte chunks straight from storage into
                        // the request body, so the file never sits whole in memory. The loop also
                        // stops when the browser that asked for the preview disconnects.
                        while (dataReadLength > 0 && Response.IsClientConnected)
                        {
                            int n = obj.Content.Read(BufferDate, 0, BufferLength);
                            if (n <= 0) break;
                            //流直接转流
                            writeStream.Write(BufferDate, 0, n);
                            writeStream.Flush();
                            NumRead = NumRead + n;
                            dataReadLength = dataReadLength - n;
                        }
                        obj.Dispose();
                        break;
                    #endregion
                    case (int)ServerType.亚马逊S3:
                        #region 亚马逊下载方式
                        var request2 = new GetObjectRequest
                        {
                            BucketName = BucketName,
                            Key = url
                        };

                        var response2 = awsclient.GetObject(request2);
                        dataReadLength = (int)response2.ContentLength;
                        NumRead = 0;
                        while (dataReadLength > 0 && Response.IsClientConnected)
                        {
                            int n = response2.ResponseStream.Read(BufferDate, 0, BufferLength);
                            if (n <= 0) break;
                            //流直接转流
                            writeStream.Write(BufferDate, 0, n);
                            writeStream.Flush();
                            NumRead = NumRead + n;
                            dataReadLength = dataReadLength - n;
                        }
                        response2.Dispose();
                        break;
                    #endregion
                    case (int)ServerType.None:
                        //暂时使用临时变量
                        if (OssHelper.OssConfig.Endpoint.Contains("amazonaws"))
                        {
                            LoadConfig((int)ServerType.亚马逊S3);
                            goto case (int)ServerType.亚马逊S3;
                        }
                        else
                        {
                            //加载配置并初始化
                            LoadConfig((int)ServerType.阿里云OSS);
                            goto case (int)ServerType.阿里云OSS;
                        }
                }
            }
            catch (Exception thr)
            {
                // Rethrows with the message only, and the cleanup in the later finally block does
                // not run on this path.
                throw new Exception(thr.Message);
            }


            //结束流传输结尾，开始接收响应信息
            try
            {
                // The closing boundary with its trailing dashes ends the multipart body. It must
                // follow the last file byte and come before GetResponse.
                writeStream.Write(formEndData, 0, formEndData.Length);
                //获取响应
                response = (HttpWebResponse)request.GetResponse();

                // HttpWebRequest.GetResponse throws WebException for error statuses, so most
                // failed replies reach the -3 branch rather than this one.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    _RCode.Code = -2;
                    _RCode.Summary = "抱歉，预览失败，请下载后查看";
                    return _RCode;
                }

                //接收响应内容
                Stream myResponseStream = response.GetResponseStream();
                StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.UTF8);
                // The whole reply text goes back to the caller in Summary.
                string retXml = myStreamReader.ReadToEnd();

                _RCode.Summary = retXml;
                myStreamReader.Close();
                myResponseStream.Close();
            }
            catch (Exception thr)
            {
                _RCode.Code = -3;
                _RCode.Summary = "抱歉，预览出现异常" + thr.Message + "，请下载后查看";
            }
            finally
            {
                BufferDate = null;
                if (writeStream != null)
                    writeStream.Close();
                if (response != null)
                    response.Close();
                if (request != null)
                    request.Abort();
            }
            // Reached on success and on -3. The -1 and -2 results return before this line.
            BelleRia.Tools.FileUoload.InitMoney();

            return _RCode;
        }
        /// <summary>
        /// 设置label上传
        /// </summary>
        /// <param name="uploadRequest"></param>
        /// <param name="boundary"></param>
        private static void SetUploadRequest(HttpWebRequest uploadRequest, string boundary)
        {
            // Only sets request properties, so it must run before the request stream is opened.
            // The new CookieContainer lets cookies set during followed redirects be kept for the
            // redirected request.
            uploadRequest.Method = "POST";
            CookieContainer cookieContainer = new CookieContainer();
            uploadRequest.CookieContainer = cookieContainer;
            uploadRequest.AllowAutoRedirect = true;
            //您需要把Content-Type更改成"multipart/form-data"，这样服务器才能正确解析上传的文件
            uploadRequest.ContentType = "multipart/form-data;charset=utf-8;boundary=" + boundary;
        }
        /// <summary>
        /// 块状上传
        /// </summary>
        /// <param name="boundary">上传分隔符</param>
        /// <param name="textName">文件名</param>
        /// <returns></returns>
        private static StringBuilder GetHeadContent(string boundary, string textName, bool IsAddWaterMark, bool IsMobileView,string isPrint,string isCopy,string Popups)
        {
            // "application/ofd" ofd文件类型
            //"application/pdf"
            SystemParamValue _ParamValue = new SystemParamValue();
            // This value is sent below as the isDelSrc field.
            string isClear = _ParamValue.getParamValue("9010050005", "6");
            string ofdType = _ParamValue.getParamValue("10000001", "76");
            string pdfType = _ParamValue.getParamValue("10000001", "75");
            pdfType = (pdfType.Equals(ConfigPermission.PdfType.PdfReader) || pdfType.Equals(ConfigPermission.PdfType.PdfX)) ? pdfType : ConfigPermission.PdfType.PdfReader;

            // The PDF conversion code becomes PdfX when Popups matches the PdfType.Popups setting
            // and PdfReader otherwise.
            pdfType = (PublicFuction.CNullToStr(Popups) == ConfigPermission.PdfType.Popups) ?  ConfigPermission.PdfType.PdfX: ConfigPermission.PdfType.PdfReader;
            StringBuilder sbHeader = new StringBuilder();
            // The body opens with CRLF and the first boundary. Every later field ends by appending
            // the next boundary line, so each Content-Disposition starts directly after one.
            sbHeader.Append("\r\n--");
            sbHeader.Append(boundary);
            sbHeader.Append("\r\n");
            // The field name's closing quote is left open here and is written together with the
            // value once the file type is known.
            sbHeader.Append("Content-Disposition: form-data; name=\"convertType");

            // The extension is the text after the last dot, lowercased, so "Report.v2.PDF" gives
            // "pdf". A name without a dot, or an extension not listed below, keeps convertType at
            // 0.
            string[] textNameArr = textName.Split('.');
            int convertType = 0;//文件类型  zip不转换
            if (textNameArr.Length > 1)
            {
                string ExtType = textNameArr[textNameArr.Length - 1].ToLower();
                switch (ExtType)
                {
                    case "pdf"://pdf转换
                        // The chosen PDF setting text is parsed as the numeric conversion code.
                        convertType = int.Parse(pdfType);
                        break;
                    case "zip":
                    case "7z":
                    case "rar":
                        //zip等压缩包格式转换格式一致
                        convertType = (int)ServerConvertFileType.png;
                        break;
                    case "jpg":
                    case "png":
                    case "jpeg":
                    case "gif":
                        convertType = (int)ServerConvertFileType.pdf;
                        break;
                    case "doc":
                    case "docx":
                        convertType = (int)ServerConvertFileType.pdf;
                        break;
                }
            }
            // Closes the convertType field with the quote, a blank line and the numeric code, then
            // adds the next boundary.
            sbHeader.Append("\"\r\n\r\n" + convertType + "\r\n");
            sbHeader.Append("--" + boundary + "\r\n");
            sbHeader.Append("Content-Disposition: form-data; name=\"htmlTitle\"");
            sbHeader.Append("\r\n\r\n预览-" + textName + "\r\n");
            sbHeader.Append("--" + boundary + "\r\n");
            sbHeader.Append("Content-Disposition: form-data; name=\"isDelSrc\"");
            sbHeader.Append("\r\n\r\n" + isClear + "\r\n");
            sbHeader.Append("--" + boundary + "\r\n");

            //锁定预览 不允许在线预览打印
            sbHeader.Append("Content-Disposition: form-data; name=\"isPrint\"");
            // isPrint and isCopy are passed through exactly as the caller gave them.
            sbHeader.Append("\r\n\r\n" + isPrint + "\r\n");
            sbHeader.Append("--" + boundary + "\r\n");
            //锁定预览文字复制
            sbHeader.Append("Content-Disposition: form-data; name=\"isCopy\"");
            sbHeader.Append("\r\n\r\n" + isCopy + "\r\n");
            sbHeader.Append("--" + boundary + "\r\n");
            //设置pdf添加水印
            if (IsAddWaterMark)
            {
                // The watermark text defaults to the current user name. WaterType "1" and "2"
                // replace it, and any other value keeps it.
                string WaterType = _ParamValue.getParamValue("10000001", "81");
                string UserName = SystemUsers.UserName;
                string trParencyP = _ParamValue.getParamValue("10000001", "77");
                // An empty transparency setting becomes 0.8.
                trParencyP = trParencyP == "" ? "0.8" : trParencyP;
                int maxsize = PublicFuction.CNullToInt(_ParamValue.getParamValue("10000001", "78"));
                //默认100
                maxsize = maxsize == 0 ? 100 : maxsize;
                switch (WaterType)
                {
                    case "1"://公司和时间
                        // Puts the company name directly before the current time, and the longer
                        // text halves the size, e.g. 100 becomes 50.
                        UserName = SystemCompany.Company.CompanyName + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                        //进一步缩小至一半
                        maxsize = (int)(maxsize * 0.5);
                        break;
                    case "2"://显示在线预览人员姓名和时间，浏览人发生变化
                        UserName = _ParamValue.getParamValue("10000001", "79");
                        //措施文字错误显示用户姓名
                        if (string.IsNullOrEmpty(UserName))
                        {
                            UserName = SystemUsers.UserName;
                        }
                        // Longer text gets a smaller size so it fits. With maxsize 100, a
                        // 10-character name gives 70, 20 characters give 50, 40 characters give
                        // 30, and 8 or fewer keep 100.
                        if (UserName.Length > 8 && UserName.Length <= 12)
                        {
                            //减少字符个数
                            maxsize = (int)(maxsize * 0.7);
                        }
                        else if (UserName.Length > 12 && UserName.Length <= 30)
                        {
                            //进一步缩小
                            maxsize = (int)(maxsize * 0.5);
                        }
                        else if (UserName.Length > 30)
                        {
                            //进一步缩小至三分之一
                            maxsize = (int)(maxsize * 0.3);
                        }
                        break;
                }

                // The chosen text goes out as the wmContent field.
                sbHeader.Append("Content-Disposition: form-data; name=\"wmContent\"");
                sbHeader.Append("\r\n\r\n" + UserName + "\r\n");
                sbHeader.Append("--" + boundary + "\r\n");

                //水印颜色
                sbHeader.Append("Content-Disposition: form-data; name=\"wmColor\"");
                // The colour field is always sent as a fixed value.
                sbHeader.Append("\r\n\r\n7\r\n");
                sbHeader.Append("--" + boundary + "\r\n");

                //判断手机还是WindowsPC
                if (IsMobileView)
                {
                    sbHeader.Append("Content-Disposition: form-data; name=\"wmSize\"");
                    // Mobile views shrink the size again to 30 percent, truncated: 100 becomes 30,
                    // and after the company-name halving 50 becomes 15.
                    sbHeader.Append("\r\n\r\n" + ((int)(maxsize * 0.3)).ToString() + "\r\n");
                    sbHeader.Append("--" + boundary + "\r\n");
                }
                else
                {
                    //pdf水印大小
                    sbHeader.Append("Content-Disposition: form-data; name=\"wmSize\"");
                    sbHeader.Append("\r\n\r\n" + maxsize.ToString() + "\r\n");
                    sbHeader.Append("--" + boundary + "\r\n");
                }
                sbHeader.Append("Content-Disposition: form-data; name=\"wmTransparency\"");
                sbHeader.Append("\r\n\r\n" + trParencyP + "\r\n");
                sbHeader.Append("--" + boundary + "\r\n");
            }

            // Groups converted files by company id, then user id, then year, month and day. In a
            // .NET custom format the slash is the culture's date separator, so a culture with
            // another separator changes the path.
            string AppendPath = new BelleRia.Ado.SystemCompany().CompanyID + "/" + SystemUsers.UserID +
                "/" + DateTime.Now.ToString("yyyy/MM/dd");
            sbHeader.Append("Content-Disposition: form-data; name=\"appendPath\"");
            sbHeader.Append("\r\n\r\n" + AppendPath + "\r\n");
            sbHeader.Append("--" + boundary + "\r\n");
            // The file part header ends with a blank line and no closing boundary, because the
            // caller writes the file bytes and then the final boundary.
            sbHeader.Append(string.Format("Content-Disposition:form-data;name=\"file\";filename=\"{0}\"\r\nContent-Type:application/octet-stream\r\n\r\n", textName));
            return sbHeader;
        }
        #endregion
        #region 公共类
        /// <summary>
        /// 附件配置类
        /// </summary>
        public class OssConfig
        {

            //OSS
            //服务类型（无=0,阿里云OSS=1,亚马逊S3=2）
            private static int _ossType = -1;
            //是否上传OSS
            private static int _IsUploadOSS = -1;
            //OSS共享key
            private static string _AccessId = string.Empty;
            //OSS私有key
            private static string _AccessKey = string.Empty;
            //OSS终结点
            private static string _Endpoint = string.Empty;
            //OSS存储桶
            private static string _BucketName = string.Empty;


            /// <summary>
            /// The first read runs Init while _ossType is still -1. Init then sets it, using None
            /// when the parameter row is missing.
            /// </summary>
            public static int ossType
            {
                get
                {
                    if (_ossType < 0) Init();
                    return _ossType;
                }
            }

            public static bool IsUploadOSS
            {
                get
                {
                    if (_ossType < 0) Init();
                    // Any positive type counts as uploading to object storage, so None gives
                    // false.
                    return _ossType > 0;
                }
            }
            public static string AccessId
            {
                get
                {
                    if (_IsUploadOSS < 0) Init();
                    return _AccessId;
                }
                // A value set here lasts only until the next Init call, which reloads it from the
                // parameters.
                set
                {
                    //外部设置，预览开启后显示
                    _AccessId = value;
                }
            }

            public static string AccessKey
            {
                get
                {
                    if (_IsUploadOSS < 0) Init();
                    return _AccessKey;
                }
            }

            public static string Endpoint
            {
                get
                {
                    if (_IsUploadOSS < 0) Init();
                    return _Endpoint;
                }
            }


            public static string BucketName
            {
                get
                {
                    if (_IsUploadOSS < 0) Init();
                    return _BucketName;
                }
            }

            /// <summary>
            /// Loads the settings from one parameter query, matching rows by ParamValueID 1 to 5
            /// for type, access id, access key, endpoint and bucket. A missing row gives None for
            /// the type and an empty string for the others, and when several rows match the first
            /// is used. Each call re-queries and overwrites every field, including a value set
            /// through AccessId.
            /// </summary>
            public static void Init()
            {
                DataTable permissionData = new SystemParamValue().queryParam(90100512);
                DataRow[] rows = permissionData.Select("ParamValueID=1");
                _ossType = rows.Length > 0 ? PublicFuction.CNullToInt(rows[0]["ParamValue"]) : (int)ServerType.None;

                rows = permissionData.Select("ParamValueID=2");
                _AccessId = rows.Length > 0 ? rows[0]["ParamValue"].ToString() : string.Empty;

                rows = permissionData.Select("ParamValueID=3");
                _AccessKey = rows.Length > 0 ? rows[0]["ParamValue"].ToString() : string.Empty;

                rows = permissionData.Select("ParamValueID=4");
                _Endpoint = rows.Length > 0 ? rows[0]["ParamValue"].ToString() : string.Empty;

                rows = permissionData.Select("ParamValueID=5");
                _BucketName = rows.Length > 0 ? rows[0]["ParamValue"].ToString() : string.Empty;
            }
        }

        #endregion
    }
}
