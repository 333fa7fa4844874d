/* Stand-in for kernel32's SetDllDirectory, which Mono lacks: Mono finds lib<name>.so beside the exe by itself. */
int SetDllDirectory(const void *path) { return 1; }
