/*
 * Stand-in for sms.dll, the text messages of the Windows CE device. Not rebuilt: a sent message
 * is written as a "[device] sms" line on standard error.
 */
#include "device.h"

#define E_INVALIDARG ((int)0x80070057)
#define SMS_E_INVALIDHANDLE ((int)0x82000003)
#define SMS_MODE_SEND 2

static int open_handles[16];

int SmsOpen(const wchar16 *protocol, int mode, int *handle, void *event)
{
    char *name = u16_to_utf8(protocol);
    int known = strcmp(name, "Microsoft Text SMS Protocol") == 0;
    free(name);
    if (!known || mode != SMS_MODE_SEND || !handle) return E_INVALIDARG;
    for (int i = 0; i < 16; i++)
        if (!open_handles[i]) { open_handles[i] = 1; *handle = i + 1; return 0; }
    return E_INVALIDARG;
}

static int valid(int handle) { return handle >= 1 && handle <= 16 && open_handles[handle - 1]; }

int SmsSendMessage(int handle, const uint8_t *smsc, const uint8_t *destination, const uint8_t *validity,
                   const uint8_t *data, int dataSize, const uint8_t *providerData, int providerSize,
                   int encoding, int options, int *messageId)
{
    static int next_message = 0;
    if (!valid(handle)) return SMS_E_INVALIDHANDLE;
    int32_t addressType;
    if (!destination) return E_INVALIDARG;
    memcpy(&addressType, destination, 4);
    if (addressType < 0 || addressType > 6 || dataSize < 0) return E_INVALIDARG;
    wchar16 number[129] = {0};
    memcpy(number, destination + 4, 256);
    if (!number[0]) return E_INVALIDARG; /* no recipient */
    wchar16 *text = calloc(dataSize / 2 + 1, 2);
    if (data) memcpy(text, data, dataSize / 2 * 2);
    char *n = u16_to_utf8(number), *t = u16_to_utf8(text);
    device_log("sms %s: %s", n, t);
    free(n);
    free(t);
    free(text);
    if (messageId) *messageId = ++next_message;
    return 0;
}

int SmsClose(int handle)
{
    if (!valid(handle)) return SMS_E_INVALIDHANDLE;
    open_handles[handle - 1] = 0;
    return 0;
}
