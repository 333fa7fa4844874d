/*
 * Drives a DirectShow camera for an embedded Chromium page. It lists the video input devices and
 * picks one by the cached name, or the first one found. It then chooses a resolution, binds the
 * device to the form's preview player and reports device names and resolution strings to page
 * script functions. Frames are taken from the player either as base64 PNG data URLs pushed to the
 * page, or as temporary JPG files handed to an AI helper and deleted afterwards. The browser and
 * form live in static fields set by the constructor, so every instance shares them, and CacheUser
 * flags record whether the AI panel was closed.
 */
using AForge.Video;
using AForge.Video.DirectShow;
using CefSharp;
using CefSharp.WinForms;
using CL.BaseModel;
using TALVITOR.Hardware.AI;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MELMEMEX.Common.Utility;

namespace MELMEMEX.SuperMarket.control
{
    public class AForgeCameraCapture
    {

        /// <summary>
        /// Filled by getCameraCapture or updatecamdevname; updatedeviceName indexes into it, so one
        /// of those must have run first.
        /// </summary>
        private FilterInfoCollection videoDevices;
        /// <summary>
        /// Set by getCameraCapture or updatedeviceName and read by InitializeCamera,
        /// outCameraCapture and getPic, which assume it is non-null.
        /// </summary>
        private VideoCaptureDevice videoSource = null;
        private Bitmap img = null;
        /// <summary>
        /// Keeps the last clone made in video_NewFrame; each new capture replaces the reference.
        /// </summary>
        private Bitmap frame = null;
        /// <summary>
        /// Static, so constructing another instance replaces the browser used by all instances.
        /// </summary>
        public static ChromiumWebBrowser browserAA;

        /// <summary>
        /// True only between getPic starting a one-frame capture and video_NewFrame handling it; it
        /// says nothing about the preview player.
        /// </summary>
        private bool isCameraRunning = false;
        /// <summary>
        /// Records whether getPic had to start the device itself, so video_NewFrame stops it again
        /// only in that case.
        /// </summary>
        private bool stopAfterFrame = false;
        public static Form1 form1AA;

        public AForgeCameraCapture(ChromiumWebBrowser browser, Form1 form1)
        {
            browserAA = browser;
            form1AA = form1;
        }
        public  void showMainForm()
        {
            
           
            // Toggles the AI panel and stores CloseAFcamera as the inverse of visibility, which
            // restoremainform and minCameraCapture later consult.
            if (form1AA.panelAI.Visible)
            {
                form1AA.panelAI.Visible = false;
                CacheUser.CloseAFcamera = true;
            }
            else{
                form1AA.panelAI.Visible = true;
                CacheUser.CloseAFcamera = false;
            }
        }



        /// <summary>
        /// Shows the panel, checks for a duplicate process, enumerates devices, picks one, sends
        /// the name list to the page and then binds the device through InitializeCamera.
        /// </summary>
        public void getCameraCapture()
        {
            //1、判断AI结果显示区域显示状态
            form1AA.panelAI.Visible = true;
            CacheUser.CloseAFcamera = false;

            //2、程序单例判断
            Process currentProcess = Process.GetCurrentProcess();
            // Comparing MainModule.FileName as well as the process name means only another copy of
            // the same executable shows the message and requests exit.
            Process[] processes = Process.GetProcessesByName(currentProcess.ProcessName);
            foreach (Process process in processes)
            {
                if (process.Id != currentProcess.Id)
                {
                    if (process.MainModule.FileName == currentProcess.MainModule.FileName)
                    {
                        MessageBox.Show("程序已经运行！", Application.ProductName,
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        Application.Exit();
                    }
                }
            }
            //3、获取摄像头设备并显示
            videoDevices = new FilterInfoCollection(FilterCategory.VideoInputDevice);
            // Holds every device name in enumeration order, whether or not it is the one selected.
            List<object> devices = new List<object>();
            foreach (FilterInfo item in videoDevices)
            {
                devices.Add(item.Name);
                
            }

            //4、判断是否有指定摄像头
            string AiCamDevName = CacheUser.AiCamDevName;
            // When a name is cached but no device matches it, videoSource keeps its previous value
            // (null on the first call) and there is no fallback to device 0.
            if (!string.IsNullOrEmpty(AiCamDevName))
            {
            

                for (int index = 0; index < videoDevices.Count; index++)
                {
                    if (videoDevices[index].Name == AiCamDevName)
                    {
                        videoSource = new VideoCaptureDevice(videoDevices[index].MonikerString);
                        break;
                    }
                    

                }


            }
            else if (videoDevices.Count > 0)
            {
                // No cached name: the first device in DirectShow enumeration order is used.
                videoSource = new VideoCaptureDevice(videoDevices[0].MonikerString);
            }

            // Produces a JSON array literal such as ["Cam A","Cam B"] that is spliced directly
            // into the script as the function argument.
            string devicesStr = JsonConvert.SerializeObject(devices);

            browserAA.ExecuteScriptAsync($"window.getdeviceName({devicesStr})");//执行js函数打开摄像头

            InitializeCamera();
        }


        /// <summary>
        /// Re-invokes itself on the UI thread when called from another thread, because the preview
        /// player is a WinForms control.
        /// </summary>
        public  void InitializeCamera()
        {
                if (form1AA.videoSourcePlayer1.InvokeRequired)
                {
                    form1AA.videoSourcePlayer1.Invoke(new MethodInvoker(InitializeCamera));
                }
                else
                {
                    // The old source is stopped and awaited before being detached, so it is
                    // released before the new device is bound.
                    if (form1AA.videoSourcePlayer1.VideoSource != null)
                    {
                        form1AA.videoSourcePlayer1.SignalToStop();
                        form1AA.videoSourcePlayer1.WaitForStop();

                        //释放停止摄像头
                        form1AA.videoSourcePlayer1.VideoSource = null;

                    }
                
                
                    // With no selected device the player stays stopped and the page receives no
                    // resolution list.
                    if (videoSource != null)
                    {
                    
                    

                        //通知cefsharp传递摄像头可用分辨率
                        VideoCapabilities[] videoCapabilities = videoSource.VideoCapabilities;
                       

                        List<object> Formats = new List<object>();
                        foreach (VideoCapabilities videoCapabilitie in videoCapabilities)
                        {
                            // Each entry reads like "1280x720,24 bits", the same text the cached
                            // format setting is parsed from below.
                            string fs = $"{videoCapabilitie.FrameSize.Width}x{videoCapabilitie.FrameSize.Height},{videoCapabilitie.BitCount} bits";
                            Formats.Add(fs);
                        }

                        //指定分辨率
                        string AiCamVideoFormats = CacheUser.AiCamVideoFormats;
                        if (!string.IsNullOrEmpty(AiCamVideoFormats))
                        {
                            // The text before the first comma is split on 'x': "1280x720,24 bits"
                            // gives w=1280 and h=720. Bit depth is ignored, and a malformed value
                            // makes int.Parse throw.
                            string[] fs = AiCamVideoFormats.Split(',')[0].Split('x');
                            int w = int.Parse(fs[0]);
                            int h = int.Parse(fs[1]);
                            for (int index = 0; index < videoSource.VideoCapabilities.Length; index++)
                            {
                               

                                // The first capability with matching width and height wins; if
                                // none match, VideoResolution is left unchanged.
                                if (videoSource.VideoCapabilities[index].FrameSize.Width == w && videoSource.VideoCapabilities[index].FrameSize.Height == h)
                                {
                                    videoSource.VideoResolution = videoSource.VideoCapabilities[index];
                                    break;
                                }
                            }
                            

                        }
                        else
                        {
                            // With no cached format the last capability entry is used; with an
                            // empty capability list this index is -1 and throws.
                            videoSource.VideoResolution = videoSource.VideoCapabilities[videoSource.VideoCapabilities.Length - 1];
                        }


                        //绑定摄像预览控件,也是最终传递的事件使用者：videoSourcePlayer1.VideoSource
                        form1AA.videoSourcePlayer1.VideoSource = videoSource;
                        form1AA.videoSourcePlayer1.Start();

                        string formatsStr = JsonConvert.SerializeObject(Formats);
                        browserAA.ExecuteScriptAsync($"window.IsOpencamera({formatsStr})");//开放摄像头分辨率
                        // Publishes the bound device so other code reading CacheUser.videoSource
                        // can see it; outCameraCapture clears it again.
                        CacheUser.videoSource = videoSource;

                        //手动开启识菜识码模式
                        string AiPredictTrigger = CacheUser.AiPredictTrigger;
                        // Modes "W" and "K" start with the panel hidden and set the same flag as
                        // showMainForm's hide branch.
                        if (AiPredictTrigger == "W" || AiPredictTrigger == "K")
                        {
                            //识菜识码模式默认不显示
                            
                            form1AA.panelAI.Visible = false;
                            CacheUser.CloseAFcamera = true;


                        }


                    }
                }
            

        }

        /// <summary>
        /// Re-enumerates devices and refreshes videoDevices before sending the current names to the
        /// page, so a following updatedeviceName matches against this list.
        /// </summary>
        public void updatecamdevname()
        {
            videoDevices = new FilterInfoCollection(FilterCategory.VideoInputDevice);

            List<object> objectList = new List<object>();
            foreach (FilterInfo item in videoDevices)
            {
                objectList.Add(item.Name);

            }

            string strList = JsonConvert.SerializeObject(objectList);
           
           
            browserAA.ExecuteScriptAsync($"window.updatedeviceName({strList})");//执行js函数更新摄像头列表
        }

        /// <summary>
        /// Switches videoSource to the named device and reports its resolutions, but does not
        /// rebind the player; InitializeCamera does that.
        /// </summary>
        public void updatedeviceName(string AiCamDevName)
        {


            if (!string.IsNullOrEmpty(AiCamDevName))
                {


                    for (int index = 0; index < videoDevices.Count; index++)
                    {
                        if (videoDevices[index].Name == AiCamDevName)
                        {
                        videoSource = new VideoCaptureDevice(videoDevices[index].MonikerString);
                            break;
                        }
                    

                    }
                //通知cefsharp传递摄像头可用分辨率
                VideoCapabilities[] videoCapabilities = videoSource.VideoCapabilities;


                List<object> Formats = new List<object>();
                foreach (VideoCapabilities videoCapabilitie in videoCapabilities)
                {
                    string fs = $"{videoCapabilitie.FrameSize.Width}x{videoCapabilitie.FrameSize.Height},{videoCapabilitie.BitCount} bits";
                    Formats.Add(fs);
                }
                string formatsStr = JsonConvert.SerializeObject(Formats);
                browserAA.ExecuteScriptAsync($"window.updateFormatsName({formatsStr})");//开放摄像头分辨率


            }
        }
        /// <summary>
        /// 获取摄像头实时画面
        /// </summary>
        public  void imgCameraCapture()
        {
            //发送一张图片
            Bitmap img = form1AA.videoSourcePlayer1.GetCurrentVideoFrame();


            // Null until the player has shown a frame; the returned bitmap is disposed here once
            // encoded.
            if (img != null)
            {
                string imageBase64 = BitmapToBase64String(img);
                img.Dispose();


                // The data URL goes inside a single-quoted JS string, so single quotes are escaped
                // before splicing.
                string script = $"window.updateCameraImage('{imageBase64.Replace("'", "\\'")}')";


                browserAA.ExecuteScriptAsync(script);
            }


        }
        /// <summary>
        /// 摄像头识别
        /// </summary>
        /// <param name="foodno"></param>
        /// <param name="type"></param>
        public void imgJPGCapture(string foodno, string type, string ISresult = "", string pluNo_foodname = "")
        {
            // Runs on a pool thread so the caller returns at once; the result reaches the page
            // only through the script call at the end.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                
                    Bitmap img = form1AA.videoSourcePlayer1.GetCurrentVideoFrame();

                    if (img != null)
                    {
                        //生成临时文件名
                        Random ran = new Random();
                        // The file name is a millisecond timestamp followed by a number from 0 to
                        // 99, with a new Random created on each call.
                        int RandKey = ran.Next(100);

                        //生成临时目录
                        string filename = DateTime.Now.ToString("yyyyMMddHHmmssfff") + RandKey.ToString() + ".jpg";
                        // Temporary images go to an "image" folder under the application base
                        // directory, which is created on demand.
                        string Path = AppDomain.CurrentDomain.BaseDirectory + @"image\";

                        if (!Directory.Exists(Path))
                        {
                            DirectoryInfo dir = new DirectoryInfo(Path);
                            dir.Create();
                        }


                        string imagePath = Path + filename;

                        //保存为JPG格式

                        img.Save(imagePath, ImageFormat.Jpeg);

                        // Disposed right after saving; the AI helper works from the file path, not
                        // the bitmap.
                        img.Dispose();
                        AIHelper aI = new AIHelper();//初始化AI对象
                        string json = "";//初始化返回消息
                        try
                        {

                            // Any type other than "gallery" or "predict", or an exception in the
                            // AI call, leaves json empty, so the page receives AIgallery() with no
                            // argument.
                            if (type == "gallery") //AI录入照片传给客户端
                            {
                                json = aI.gallery(imagePath, foodno, 10);//调用图片录入
                            }
                            else if (type == "predict")//AI识别照片传给客户端
                            {
                                json = aI.predict(imagePath);//识别获取识别结果
                            }

                        }
                        catch (Exception err)
                        {
                            // 异常
                            LogHelper.WriteLog("imgJPGCapture识别错误：", err);
                        }
                        try
                        {
                            // The temporary file is removed whether or not the AI call succeeded,
                            // and a failed delete is only logged.
                            if (File.Exists(imagePath))
                            {

                                File.Delete(imagePath);
                            }
                        }
                        catch (Exception errdel)
                        {
                            LogHelper.WriteLog("删除照片失败:e ", errdel);
                        }


                        // json is inserted unquoted, so it must be a valid JS expression such as
                        // an object literal.
                        browserAA.ExecuteScriptAsync($"window.parent.AIgallery({json})");//录入照片用缓存数据生成JSON对象返回前端
                        LogHelper.WriteLog("等到结果");
                    }
                }
                catch (Exception err)
                {
                // 异常
                LogHelper.WriteLog("识别错误：", err);
                }
            });
           

            }

        /// <summary>
        /// Synchronous version of the save, send and delete flow, using the helper's upload call;
        /// errors outside the inner try blocks are logged and rethrown.
        /// </summary>
        public void uploadimg( string pluNo_foodname = "")
        {
            //发送一张图片
            try
            {


                Bitmap img = form1AA.videoSourcePlayer1.GetCurrentVideoFrame();


                if (img != null)
                {
                    //生成临时文件名
                    Random ran = new Random();
                    int RandKey = ran.Next(100);

                    //生成临时目录
                    string filename = DateTime.Now.ToString("yyyyMMddHHmmssfff") + RandKey.ToString() + ".jpg";
                    string Path = AppDomain.CurrentDomain.BaseDirectory + @"image\";

                    if (!Directory.Exists(Path))
                    {
                        DirectoryInfo dir = new DirectoryInfo(Path);
                        dir.Create();
                    }


                    string imagePath = Path + filename;

                    //保存为JPG格式

                    img.Save(imagePath, ImageFormat.Jpeg);
                    img.Dispose();


                    AIHelper aI = new AIHelper();//初始化AI对象
                    string json = "";//初始化返回消息
                    try
                    {

                        json = aI.uploadimg(imagePath, pluNo_foodname);//调用图片录入
                    }
                    catch (Exception err)
                    {
                        // 异常
                        LogHelper.WriteLog("uploadimg上传图片错误：", err);
                    }


                    try
                    {
                        if (File.Exists(imagePath))
                        {

                            File.Delete(imagePath);
                        }
                    }
                    catch (Exception errdel)
                    {
                        LogHelper.WriteLog("删除照片失败:e ", errdel);
                    }
                }


            }
            catch (Exception ex)
            {
                MELMEMEX.Common.Utility.LogHelper.WriteLog($"上传图片：", ex);
                throw;
            }
        }
        /// <summary>
        /// 开异步任务
        /// </summary>
        /// <param name="pluNo_foodname">货号+商品名称</param>
        public void uploadimgtask(string pluNo_foodname = "")
        {
            // Runs uploadimg on the thread pool without awaiting, so an exception rethrown there
            // stays inside the task instead of reaching this caller.
            Task t = new Task(() => uploadimg(pluNo_foodname));

            t.Start();
        }

        /// <summary>
        /// Marshals to the UI thread like InitializeCamera, then stops the player and the capture
        /// device in that order.
        /// </summary>
        public void outCameraCapture()
        {


            if (form1AA.videoSourcePlayer1.InvokeRequired)
            {
                form1AA.videoSourcePlayer1.Invoke(new MethodInvoker(outCameraCapture));
            }
            else
            {
                // 检查并释放视频资源
                if (form1AA.videoSourcePlayer1.IsRunning)
                {
                    form1AA.videoSourcePlayer1.SignalToStop();
                    form1AA.videoSourcePlayer1.WaitForStop();
                    // 释放视频采集设备资源
                    videoSource.SignalToStop();
                    videoSource.WaitForStop();

                    //通知
                    CacheUser.videoSource = null;

                }
            }

            
            


        }

        public  void restoremainform()
        {
            //tabControl显示
            if (!CacheUser.CloseAFcamera)
            {
                form1AA.panelAI.Visible = true;

            }
            

        }

        public void minCameraCapture()
        {
            // Hides the panel without changing CloseAFcamera, so restoremainform can bring it
            // back.
            if (!CacheUser.CloseAFcamera)
            {
                form1AA.panelAI.Visible =false;

            }


        }

        /// <summary>
        /// 图片转base64
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        public static string BitmapToBase64String(Bitmap bitmap)
        {
            // Encodes as PNG and prefixes the data URL header so the page can use the string
            // directly as an image source.
            using (MemoryStream ms = new MemoryStream())
            {
                // 将Bitmap保存到MemoryStream中（PNG格式）
                bitmap.Save(ms, ImageFormat.Png);
                byte[] imageBytes = ms.ToArray();

                // 将字节数组转换为Base64字符串
                return $"data:image/png;base64,{Convert.ToBase64String(imageBytes)}";
            }
        }


        /// <summary>
        /// Takes one frame straight from videoSource instead of the player; the guard prevents
        /// subscribing the handler twice.
        /// </summary>
        public void getPic()
        {
            if (!isCameraRunning)
            {
                videoSource.NewFrame += new NewFrameEventHandler(video_NewFrame);
                // If the device is already running, for example under the preview player, it is
                // left running after the frame.
                stopAfterFrame = !videoSource.IsRunning;
                videoSource.Start();
                isCameraRunning = true;
            }

        }

        /// <summary>
        /// Called on the capture thread for every frame until it unsubscribes itself after the
        /// first non-null clone.
        /// </summary>
        private void video_NewFrame(object sender, NewFrameEventArgs eventArgs)
        {
            if (isCameraRunning)
            {
                // 将帧转换为窗体需要的Bitmap
                frame = (Bitmap)eventArgs.Frame.Clone();



                if (frame != null)
                {
                    string imageBase64 = BitmapToBase64String(frame);


                    string script = $"window.updateCameraImage('{imageBase64.Replace("'", "\\'")}')";


                    browserAA.ExecuteScriptAsync(script);

                    if (stopAfterFrame)
                    {
                        videoSource.SignalToStop();
                    }
                    // 停止视频源防止拿N次图
                    videoSource.NewFrame -= video_NewFrame;
                    // Clearing the flag lets the next getPic subscribe again.
                    isCameraRunning = false;
                }


            }
        }
    }
}
