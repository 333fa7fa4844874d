/* Stand-in for mwrf_mtr350.dll, the IC card reader's native library: no reader here, so it
   holds one in-memory Mifare Classic 1K card (16 sectors of 4 blocks, keys FFFFFFFFFFFF)
   for the life of the process. Codes follow the caller's table in MWRFMTR350Card.cs. */
#include <string.h>
#include <stdint.h>

static unsigned char card[64][16];
static int ready;
static unsigned char keys[8][16][6]; /* loaded keys by mode and sector */
static int authed = -1;              /* sector authenticated since rf_card, -1 none */

static void init_card(void)
{
    int s;
    if (ready) return;
    for (s = 0; s < 16; s++) {
        unsigned char *t = card[s * 4 + 3];
        memset(t, 0xFF, 16);
        t[6] = 0xFF; t[7] = 0x07; t[8] = 0x80; t[9] = 0x69;
    }
    card[0][0] = 0x12; card[0][1] = 0x34; card[0][2] = 0x56; card[0][3] = 0x78;
    card[0][4] = 0x12 ^ 0x34 ^ 0x56 ^ 0x78;
    ready = 1;
}

static int hex(int c)
{
    if (c >= '0' && c <= '9') return c - '0';
    if (c >= 'a' && c <= 'f') return c - 'a' + 10;
    if (c >= 'A' && c <= 'F') return c - 'A' + 10;
    return -1;
}

static int from_hex(const unsigned char *h, unsigned char *out, int n)
{
    int i;
    for (i = 0; i < n; i++) {
        int a = hex(h[2 * i]), b = hex(h[2 * i + 1]);
        if (a < 0 || b < 0) return -1;
        out[i] = (unsigned char)(a << 4 | b);
    }
    return 0;
}

/* 0 when the block may be accessed, else the error code */
static int check(int adr)
{
    if (adr < 0 || adr >= 64) return -48;
    if (authed != adr / 4) return 4;
    return 0;
}

int rf_init(short port, int baud) { init_card(); return 1; }
int rf_exit(int icdev) { authed = -1; return 0; }
int rf_beep(int icdev, int msec) { return 0; }

int rf_get_status(int icdev, unsigned char *status)
{
    strcpy((char *)status, "MTR350-STANDIN");
    return 0;
}

short rf_load_key_hex(int icdev, int mode, int secnr, const unsigned char *hexkey)
{
    if (mode < 0 || mode > 7 || secnr < 0 || secnr >= 16) return -48;
    return from_hex(hexkey, keys[mode][secnr], 6) ? -48 : 0;
}

short rf_card(int icdev, int mode, int *snr)
{
    init_card();
    authed = -1;
    *snr = card[0][0] | card[0][1] << 8 | card[0][2] << 16 | card[0][3] << 24;
    return 0;
}

/* mode 0-3 checks key A, 4-7 key B, as the loaded key set of the same mode */
short rf_authentication(int icdev, int mode, int secnr)
{
    const unsigned char *t;
    if (mode < 0 || mode > 7 || secnr < 0 || secnr >= 16) return -48;
    t = card[secnr * 4 + 3] + (mode >= 4 ? 10 : 0);
    if (memcmp(t, keys[mode][secnr], 6)) { authed = -1; return 10; }
    authed = secnr;
    return 0;
}

short rf_read(int icdev, int adr, unsigned char *data)
{
    int r = check(adr);
    if (r) return r;
    memcpy(data, card[adr], 16);
    data[16] = 0;
    if (adr % 4 == 3) memset(data, 0, 6); /* key A never reads back */
    return 0;
}

short rf_write(int icdev, int adr, const unsigned char *data)
{
    int r = check(adr);
    if (r) return r;
    if (adr == 0) return 15;
    memcpy(card[adr], data, 16);
    return 0;
}

short rf_write_hex(int icdev, int adr, const unsigned char *hexdata)
{
    unsigned char b[16];
    if (from_hex(hexdata, b, 16)) return -48;
    return rf_write(icdev, adr, b);
}

/* value block: value, ~value, value (little endian), then adr, ~adr, adr, ~adr */
static void put_value(int adr, int32_t v)
{
    unsigned char *b = card[adr];
    int i;
    for (i = 0; i < 4; i++) {
        b[i] = b[i + 8] = (unsigned char)(v >> (8 * i));
        b[i + 4] = (unsigned char)~b[i];
    }
    b[12] = b[14] = (unsigned char)adr;
    b[13] = b[15] = (unsigned char)~adr;
}

static int get_value(int adr, int32_t *v)
{
    unsigned char *b = card[adr];
    int i;
    for (i = 0; i < 4; i++)
        if (b[i] != b[i + 8] || (unsigned char)~b[i] != b[i + 4]) return -49;
    *v = (int32_t)(b[0] | b[1] << 8 | b[2] << 16 | (uint32_t)b[3] << 24);
    return 0;
}

short rf_initval(int icdev, int adr, uint32_t value)
{
    int r = check(adr);
    if (r) return r;
    if (adr == 0 || adr % 4 == 3) return -48;
    put_value(adr, (int32_t)value);
    return 0;
}

short rf_readval(int icdev, int adr, uint32_t *value)
{
    int32_t v;
    int r = check(adr);
    if (!r) r = get_value(adr, &v);
    if (r) return r;
    *value = (uint32_t)v;
    return 0;
}

short rf_increment(int icdev, int adr, uint32_t value)
{
    int32_t v;
    int r = check(adr);
    if (!r) r = get_value(adr, &v);
    if (r) return r;
    if ((int64_t)v + value > INT32_MAX) return 3;
    put_value(adr, v + (int32_t)value);
    return 0;
}

short rf_decrement(int icdev, int adr, uint32_t value)
{
    int32_t v;
    int r = check(adr);
    if (!r) r = get_value(adr, &v);
    if (r) return r;
    if ((int64_t)v < (int64_t)value) return -80;
    put_value(adr, v - (int32_t)value);
    return 0;
}
