/*
 * Declares the C entry point of AIScale.dll, which takes and returns a pointer to a
 * zero-terminated JSON string; AIScaleAPI.callAPI builds and frees the input.
 */
using System;
using System.Runtime.InteropServices;
namespace TALVITOR.Hardware.AI
{
    public static class AIScale
    {
        #region dll
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate string OnCallBack(string postStr); //传入JSON转换的字符串，返回JSON转换的字符串  
        [DllImport("AIScale.dll", EntryPoint = "AIScaleAPI", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr AIScaleAPI(IntPtr postStr);
        #endregion
    }
}
