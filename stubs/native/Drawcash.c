/* Stand-in for Drawcash.dll, the cash drawer driver: no drawer here, opening always succeeds. */
int OpenDriverCash2(int code1, int code2, int code3, int code4, int code5, const char *printerName)
{
    return 1;
}
