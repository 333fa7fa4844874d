/* Stand-in for djosd, the video-overlay (OSD) box SDK: no box here, every call reports
   success (1) and the auth buffers stay empty. */
int Socket_WSAStartup(void) { return 1; }
int initWfSDK(const char *ip, unsigned int port) { return 1; }
int WFOSD_auth(char *info1, char *info2, char *info3) { return 1; }
int WFOSD_auth_back(const char *info1, const char *info2) { return 1; }
int WFOSD_setOsdDisplayLineNum(unsigned int line_num) { return 1; }
int WFOSD_set(const char *ip, unsigned int port, const unsigned char *osd_text, int osd_len,
              int x_pos, int y_pos, unsigned short color, const char *encode) { return 1; }
int WFOSD_clear(const char *ip, unsigned int port, const char *res) { return 1; }
int exitWfSDK(void) { return 1; }
