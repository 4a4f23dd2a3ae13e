/*
 * Stand-in for phone.dll, the telephone of the Windows CE device. Not rebuilt: a call is written
 * as a "[device] call" line on standard error.
 */
#include "device.h"

typedef struct {
    int32_t size;
    int32_t flags;
    const wchar16 *destinationAddress;
    const wchar16 *applicationName;
    const wchar16 *calledParty;
    const wchar16 *comment;
} MakeCallInfo;

#define PMCF_PROMPTBEFORECALLING 2
#define ERROR_INVALID_PARAMETER 87

int PhoneMakeCall(MakeCallInfo *info)
{
    if (!info || !info->destinationAddress || !info->destinationAddress[0]) {
        errno = ERROR_INVALID_PARAMETER;
        return ERROR_INVALID_PARAMETER;
    }
    char *number = u16_to_utf8(info->destinationAddress);
    char *party = u16_to_utf8(info->calledParty);
    const char *prompt = (info->flags & PMCF_PROMPTBEFORECALLING) ? " after prompt" : "";
    if (party[0])
        device_log("call %s (%s)%s", number, party, prompt);
    else
        device_log("call %s%s", number, prompt);
    free(number);
    free(party);
    return 0;
}
