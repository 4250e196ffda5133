/*
 * Stand-in for Wtsapi32.dll, the Remote Desktop virtual channel API that only a Windows Remote
 * Desktop session has. Each channel is a pair of files in the folder that the environment variable
 * WTSAPI32_CHANNEL_DIR names: what the server side writes is appended to <channel>.out, and what the
 * client side answers is read (and then removed) from <channel>.in. Without that variable no channel
 * opens, as outside a Remote Desktop session. Build: gcc -shared -fPIC -o libWtsapi32.dll.so wtsapi32.c
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef struct
{
    char path[4096];
} channel;

static FILE *open_side(const channel *c, const char *side, const char *mode)
{
    char file[4200];
    snprintf(file, sizeof file, "%s.%s", c->path, side);
    return fopen(file, mode);
}

void *WTSVirtualChannelOpen(void *server, int sessionId, const char *virtualName)
{
    const char *dir = getenv("WTSAPI32_CHANNEL_DIR");
    if (dir == NULL || virtualName == NULL)
    {
        return NULL;
    }
    channel *c = malloc(sizeof *c);
    snprintf(c->path, sizeof c->path, "%s/%s", dir, virtualName);
    return c;
}

int WTSVirtualChannelWrite(void *handle, const char *buffer, unsigned int length, unsigned int *written)
{
    FILE *f = handle ? open_side(handle, "out", "ab") : NULL;
    if (f == NULL)
    {
        return 0;
    }
    *written = (unsigned int)fwrite(buffer, 1, length, f);
    fclose(f);
    return *written == length;
}

int WTSVirtualChannelRead(void *handle, unsigned int timeout, char *buffer, unsigned int size, unsigned int *read)
{
    *read = 0;
    for (unsigned int waited = 0; handle != NULL; waited += 10)
    {
        FILE *f = open_side(handle, "in", "rb");
        if (f != NULL)
        {
            *read = (unsigned int)fread(buffer, 1, size, f);
            fclose(f);
            char file[4200];
            snprintf(file, sizeof file, "%s.in", ((channel *)handle)->path);
            remove(file);
            return 1;
        }
        if (waited >= timeout)
        {
            break;
        }
        usleep(10000);
    }
    return 0;
}

int WTSVirtualChannelClose(void *handle)
{
    free(handle);
    return handle != NULL;
}
