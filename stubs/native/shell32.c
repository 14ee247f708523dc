/* Stand-in for Windows' Shell32.dll (built as libShell32.so, which Mono loads for it):
   SHGetSetFolderCustomSettings with FCSM_ICONFILE writes the folder's desktop.ini with its
   [.ShellClassInfo] icon entry, as Windows does. Nothing else of Shell32 is here. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct {
    unsigned int dwSize;
    unsigned int dwMask;
    void *pvid;
    char *pszWebViewTemplate;
    unsigned int cchWebViewTemplate;
    char *pszWebViewTemplateVersion;
    char *pszInfoTip;
    unsigned int cchInfoTip;
    void *pclsid;
    unsigned int dwFlags;
    char *pszIconFile;
    unsigned int cchIconFile;
    int iIconIndex;
    char *pszLogo;
    unsigned int cchLogo;
} SHFOLDERCUSTOMSETTINGS;

#define FCSM_ICONFILE 0x10
#define E_FAIL 0x80004005
#define E_INVALIDARG 0x80070057

/* A structure whose dwSize is not its size is refused, as Windows does. Without an icon file
   there is no entry to write, so nothing is written. */
unsigned int SHGetSetFolderCustomSettings(SHFOLDERCUSTOMSETTINGS *pfcs, const char *pszPath,
                                          unsigned int dwReadWrite)
{
    if (pfcs->dwSize != sizeof(SHFOLDERCUSTOMSETTINGS))
        return E_INVALIDARG;
    if (!(pfcs->dwMask & FCSM_ICONFILE) || pfcs->pszIconFile == NULL)
        return 0;

    size_t length = strlen(pszPath) + sizeof("/desktop.ini");
    char *iniPath = malloc(length);
    snprintf(iniPath, length, "%s/desktop.ini", pszPath);
    FILE *ini = fopen(iniPath, "w");
    free(iniPath);
    if (ini == NULL)
        return E_FAIL;

    fprintf(ini, "[.ShellClassInfo]\r\nIconResource=%s,%d\r\n", pfcs->pszIconFile, pfcs->iIconIndex);
    fclose(ini);
    return 0;
}
