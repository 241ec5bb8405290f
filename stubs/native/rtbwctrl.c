/*
 * Stand-in for the vendor's bandwidth driver libraries RtBWCtrl.dll and RtBWCtrlMid.dll, which are
 * signed Windows binaries that only run with the vendor's driver. It holds the exports that
 * BasicSetting and SystemInfo call, so that those classes run under Mono in the tests; the test
 * build compiles it with gcc and maps both library names to it.
 *
 * It keeps what the calls set (mode, bandwidth, the DBS connection, CrossFire on or off) and
 * returns it. The device's own facts come from environment variables, read at each call:
 *   RTBW_ADAPTER_MAP       the enabled adapters' driver numbers, such as "2,0": two adapters,
 *                          UI slot 0 is driver adapter 2 (default "0", one adapter)
 *   RTBW_CROSSFIRE_SUPPORT the CrossFire support code, such as 0x10000000 (default 0)
 *   RTBW_DBS_SUPPORTED     1 when the adapter supports DBS, 0 when not (default 1)
 */
#include <stdint.h>
#include <stdlib.h>

#define MAX_MAPPED_ADAPTERS 16

static uint32_t mode = 0;
static int32_t maxDownload = 0;
static int32_t maxUpload = 0;
static int dbsConnected = 0;
static int crossFireEnabled = 0;
static int32_t adapterChangeStatus = 0;

static long env_number(const char *name, long fallback)
{
    const char *value = getenv(name);
    return (value != NULL && *value != '\0') ? strtol(value, NULL, 0) : fallback;
}

/* Parses RTBW_ADAPTER_MAP into map (up to max entries) and returns how many adapters it names. */
static int adapter_map(int32_t *map, int max)
{
    const char *value = getenv("RTBW_ADAPTER_MAP");
    char *end;
    int count = 0;

    if (value == NULL)
        value = "0";
    while (*value != '\0' && count < max)
    {
        long number = strtol(value, &end, 10);
        if (end == value)
            break;
        map[count++] = (int32_t)number;
        value = (*end == ',') ? end + 1 : end;
    }
    return count;
}

/* RtBWCtrl.dll */

void SetMode(uint32_t nMode)
{
    mode = nMode;
}

/* The switches below change what the driver does with traffic; nothing reads them back. */
void DllenWebRecognized(int32_t enabled) { (void)enabled; }
void DllenRxHighPriority(int32_t enabled) { (void)enabled; }
void EnableAutoApSwitch(int32_t enabled) { (void)enabled; }
void EnableAutoDetect(int32_t enabled) { (void)enabled; }
void EnableBtPerfMode(int32_t enabled) { (void)enabled; }

/* Switches the dual-station (DBS) connection over: connected becomes disconnected and back. */
uint32_t RtAPI_SetDualStaConnectivity(void)
{
    dbsConnected = !dbsConnected;
    return 0;
}

uint8_t RtAPI_isDBSSupported(void)
{
    return env_number("RTBW_DBS_SUPPORTED", 1) != 0;
}

uint8_t RtAPI_isDBSConnected(void)
{
    return (uint8_t)dbsConnected;
}

uint64_t UnInitRuntimeEnvironment(void)
{
    return 0;
}

/* RtBWCtrlMid.dll */

void API_GetAvailableBW(int32_t *nMaxDN, int32_t *nMaxUP)
{
    *nMaxDN = maxDownload;
    *nMaxUP = maxUpload;
}

void API_SetBandwidth(int32_t nMaxDN, int32_t nMaxUP)
{
    maxDownload = nMaxDN;
    maxUpload = nMaxUP;
}

int32_t API_IsCrossFireSupported(void)
{
    return (int32_t)env_number("RTBW_CROSSFIRE_SUPPORT", 0);
}

int8_t API_IsCrossFireEnabled(void)
{
    return (int8_t)crossFireEnabled;
}

void API_EnableCrossFire(int32_t enabled)
{
    crossFireEnabled = enabled != 0;
}

void API_GetNetAdapterCount(int32_t *count)
{
    int32_t map[MAX_MAPPED_ADAPTERS];
    *count = adapter_map(map, MAX_MAPPED_ADAPTERS);
}

/* Writes the enabled adapters' driver numbers into the first slots; the others stay as they are. */
void API_DllMapping2EnableAdapter(int32_t nMaxSize, int32_t *mapping)
{
    adapter_map(mapping, nMaxSize);
}

int32_t API_GetAdapterChangeStatus(void)
{
    return adapterChangeStatus;
}

void API_SetAdapterChangeStatus(int32_t status)
{
    adapterChangeStatus = status;
}
