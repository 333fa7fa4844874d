/* Stand-in for djosd, the video-overlay (OSD) box SDK: no box here, every call reports
   success (1); auth answers info1 "DJ", info2 "OSD" and info3 md5(info1 + info2 + the key). */
#include <string.h>
int Socket_WSAStartup(void) { return 1; }
int initWfSDK(const char *ip, unsigned int port) { return 1; }
int WFOSD_auth(char *info1, char *info2, char *info3)
{
    strcpy(info1, "DJ");
    strcpy(info2, "OSD");
    memcpy(info3, "00cd98b4a369223c10995549c340e33c", 32);
    return 1;
}
int WFOSD_auth_back(const char *info1, const char *info2) { return 1; }
int WFOSD_setOsdDisplayLineNum(unsigned int line_num) { return 1; }
int WFOSD_set(const char *ip, unsigned int port, const unsigned char *osd_text, int osd_len,
              int x_pos, int y_pos, unsigned short color, const char *encode) { return 1; }
int WFOSD_clear(const char *ip, unsigned int port, const char *res) { return 1; }
int exitWfSDK(void) { return 1; }
