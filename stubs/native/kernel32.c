/* Stand-in for Windows' kernel32.dll (built as libkernel32.so, which Mono loads for it):
   LocalFree for what advapi32's stand-in allocates, and AttachConsole, which has nothing to
   attach: a process here already writes to its parent's terminal. */
#include <stdlib.h>

void *LocalFree(void *memory)
{
    free(memory);
    return NULL;
}

int AttachConsole(int processId)
{
    return 1;
}
