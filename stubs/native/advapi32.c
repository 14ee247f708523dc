/* Stand-in for Windows' advapi32.dll (built as libadvapi32.so, which Mono loads for it):
   GetTokenInformation(TokenUser) gives a SID for the user whose uid Mono hands in as the token,
   S-1-5-21-0-0-0-<uid>, and ConvertSidToStringSid gives its string form. */
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct {
    unsigned char Revision;
    unsigned char SubAuthorityCount;
    unsigned char IdentifierAuthority[6];
    unsigned int SubAuthority[5];
} SID;

typedef struct {
    SID *Sid;
    int Attributes;
} TOKEN_USER;

#define TokenUser 1
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_INVALID_PARAMETER 87

int GetTokenInformation(void *token, int informationClass, void *information, int length,
                        int *returnLength)
{
    int needed = sizeof(TOKEN_USER) + sizeof(SID);
    *returnLength = needed;
    if (informationClass != TokenUser) {
        errno = ERROR_INVALID_PARAMETER;
        return 0;
    }
    if (information == NULL || length < needed) {
        errno = ERROR_INSUFFICIENT_BUFFER;
        return 0;
    }

    TOKEN_USER *user = information;
    SID *sid = (SID *)(user + 1);
    SID value = {1, 5, {0, 0, 0, 0, 0, 5}, {21, 0, 0, 0, (unsigned int)(size_t)token}};
    *sid = value;
    user->Sid = sid;
    user->Attributes = 0;
    return 1;
}

/* The string is allocated here and released by kernel32's LocalFree. */
int ConvertSidToStringSid(SID *sid, char **stringSid)
{
    char text[128];
    int used = snprintf(text, sizeof text, "S-%u-%u", sid->Revision, sid->IdentifierAuthority[5]);
    for (int i = 0; i < sid->SubAuthorityCount; i++)
        used += snprintf(text + used, sizeof text - used, "-%u", sid->SubAuthority[i]);
    *stringSid = strdup(text);
    return *stringSid != NULL;
}
