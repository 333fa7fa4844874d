/* Stand-in for kernel32's SetDllDirectory (WFOSDHelper), which Mono lacks: TALVITOR.CommonTool.dll.config maps kernel32.dll to
   this library; djosd is found beside the exe as it is. */
int SetDllDirectory(const void *path) { return 1; }
