/*
 * Stands in for FindExecutableW of Windows' shell32.dll, which the F1 help provider of
 * Intel.CommonTools (CustomHelpProvider) calls to find the program that opens a documentation page.
 * Built as libshell32.so beside the tests (Mono finds it there for "shell32.dll"). Here the program
 * that opens a document is the desktop's opener, xdg-open (found on the PATH when it is started).
 * Written without headers or libc, so that a bare C compiler builds it.
 */
typedef unsigned short wchar16;

/* Returns a value above 32 (success), with the program's name in the caller's buffer. */
long FindExecutableW(const wchar16 *file, const wchar16 *directory, wchar16 *result)
{
    const char *program = "xdg-open";
    int i;
    for (i = 0; program[i] != 0; i++)
    {
        result[i] = (wchar16)program[i];
    }
    result[i] = 0;
    return 42;
}
