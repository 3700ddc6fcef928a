/* Stand-in for the Obsalin touch driver's ObsalinMtApi.dll, which this machine lacks: a simulated
   panel. The layout is read afresh by every call from OBSALIN_MONITORS, the number of monitors
   (default 2), and OBSALIN_TOUCH, one entry per touch screen: the Windows monitor number (from 1)
   it is calibrated on, or 0 (default "2,0"; empty: no touch screen). */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/wait.h>

#define MAX_DEVICES 16
#define ERR_NO_MONITOR 1
#define ERR_OUT_OF_RANGE 2

typedef struct { unsigned int WindowsMonitorNumber; } MMDevCalData;
typedef struct { unsigned int TouchEnabled; unsigned int BeepEnabled; } MMDevIODIAGNOSTICS;

int stubSpawn(const char *path, const char *args, const char *dir, int bSearchPath, pid_t *pid);

static int s_bBeep = 1;
static int s_bTouch[MAX_DEVICES];
static unsigned int s_nBrightness[MAX_DEVICES];
static unsigned int s_nContrast[MAX_DEVICES];
static unsigned int s_nPower[MAX_DEVICES];
static unsigned int s_nCpuTemp[MAX_DEVICES];
static unsigned int s_nAmbientTemp[MAX_DEVICES];

static int getMonitorCount(void)
{
    const char *strMonitors = getenv("OBSALIN_MONITORS");
    int nCount = strMonitors ? atoi(strMonitors) : 2;
    return (nCount < 0 ? 0 : nCount > MAX_DEVICES ? MAX_DEVICES : nCount);
}

/* Fills the Windows monitor number of each touch screen and gives their count. */
static int getTouchLayout(int nCalibratedOn[MAX_DEVICES])
{
    const char *strTouch = getenv("OBSALIN_TOUCH");
    char strList[256];
    int nCount = 0;

    snprintf(strList, sizeof(strList), "%s", strTouch ? strTouch : "2,0");
    for (char *entry = strtok(strList, ","); entry && nCount < MAX_DEVICES; entry = strtok(NULL, ","))
        nCalibratedOn[nCount++] = atoi(entry);
    return (nCount);
}

/* The panel at start: runs when the library loads. */
__attribute__((constructor)) static void startPanel(void)
{
    for (int i = 0; i < MAX_DEVICES; i++)
    {
        s_nBrightness[i] = s_nContrast[i] = 50;
        s_bTouch[i] = 1;
        s_nPower[i] = 1; /* MONITOR_POWER_ON */
        s_nCpuTemp[i] = 45 + i;
        s_nAmbientTemp[i] = 30 + i;
    }
}

static int isMonitor(int nIndex)
{
    return (nIndex >= 0 && nIndex < getMonitorCount());
}

static int isTouchScreen(int nIndex)
{
    int nCalibratedOn[MAX_DEVICES];
    return (nIndex >= 0 && nIndex < getTouchLayout(nCalibratedOn));
}

int ObsalinIF_EnumTouchScreen(void)
{
    int nCalibratedOn[MAX_DEVICES];
    return (getTouchLayout(nCalibratedOn));
}

int ObsalinIF_GetCalData(int nScreen, MMDevCalData *data)
{
    int nCalibratedOn[MAX_DEVICES];
    if (nScreen < 0 || nScreen >= getTouchLayout(nCalibratedOn) || nCalibratedOn[nScreen] <= 0)
        return (0);
    data->WindowsMonitorNumber = nCalibratedOn[nScreen];
    return (1);
}

int ObsalinIF_GetMonitorIndexByWinMonNum(int nWinMonNum)
{
    return (isMonitor(nWinMonNum - 1) ? nWinMonNum - 1 : -1);
}

int ObsalinIF_EnableTouch(int nScreen, int bEnable)
{
    if (!isTouchScreen(nScreen))
        return (0);
    s_bTouch[nScreen] = bEnable;
    return (1);
}

int ObsalinIF_EnableBeep(int bEnable)
{
    s_bBeep = bEnable;
    return (1);
}

int ObsalinIF_GetDiagnosticsData(int nScreen, MMDevIODIAGNOSTICS *diag)
{
    if (!isTouchScreen(nScreen))
        return (0);
    diag->TouchEnabled = s_bTouch[nScreen] != 0;
    diag->BeepEnabled = s_bBeep != 0;
    return (1);
}

int ObsalinIF_CloseObsalinDeviceHandles(void)
{
    return (1);
}

unsigned int ObsalinVideoGetMonitorCount(void)
{
    return (getMonitorCount());
}

static unsigned int getRange(int nMonitor, unsigned int *min, unsigned int *max)
{
    if (!isMonitor(nMonitor))
        return (ERR_NO_MONITOR);
    *min = 0;
    *max = 100;
    return (0);
}

static unsigned int getValue(int nMonitor, const unsigned int *values, unsigned int *value)
{
    if (!isMonitor(nMonitor))
        return (ERR_NO_MONITOR);
    *value = values[nMonitor];
    return (0);
}

static unsigned int setValue(int nMonitor, unsigned int nValue, unsigned int *values)
{
    if (!isMonitor(nMonitor))
        return (ERR_NO_MONITOR);
    if (nValue > 100)
        return (ERR_OUT_OF_RANGE);
    values[nMonitor] = nValue;
    return (0);
}

unsigned int ObsalinVideoGetBrightnessRange(int nMonitor, unsigned int *min, unsigned int *max) { return (getRange(nMonitor, min, max)); }
unsigned int ObsalinVideoGetContrastRange(int nMonitor, unsigned int *min, unsigned int *max) { return (getRange(nMonitor, min, max)); }
unsigned int ObsalinVideoGetBrightness(int nMonitor, unsigned int *value) { return (getValue(nMonitor, s_nBrightness, value)); }
unsigned int ObsalinVideoGetContrast(int nMonitor, unsigned int *value) { return (getValue(nMonitor, s_nContrast, value)); }
unsigned int ObsalinVideoSetBrightness(int nMonitor, unsigned int nValue) { return (setValue(nMonitor, nValue, s_nBrightness)); }
unsigned int ObsalinVideoSetContrast(int nMonitor, unsigned int nValue) { return (setValue(nMonitor, nValue, s_nContrast)); }
unsigned int ObsalinVideoGetMonitorPowerStatus(int nMonitor, unsigned int *value) { return (getValue(nMonitor, s_nPower, value)); }
unsigned int ObsalinVideoGetCPUTemperature(int nMonitor, unsigned int *value) { return (getValue(nMonitor, s_nCpuTemp, value)); }
unsigned int ObsalinVideoGetMonitorAmbientTemperature(int nMonitor, unsigned int *value) { return (getValue(nMonitor, s_nAmbientTemp, value)); }

/* Sets every monitor: 0 is off, 1 on. */
unsigned int ObsalinVideoSetMonitorPowerLevel(int nLevel)
{
    if (nLevel != 0 && nLevel != 1)
        return (ERR_OUT_OF_RANGE);
    for (int i = 0; i < MAX_DEVICES; i++)
        s_nPower[i] = nLevel;
    return (0);
}

unsigned int ObsalinVideoRestoreFactoryDefaults(int nMonitor)
{
    if (!isMonitor(nMonitor))
        return (ERR_NO_MONITOR);
    s_nBrightness[nMonitor] = s_nContrast[nMonitor] = 50;
    return (0);
}

unsigned int ObsalinVideoGetFirmwareVersion(int nMonitor, unsigned char *major, unsigned char *minor)
{
    if (!isMonitor(nMonitor))
        return (ERR_NO_MONITOR);
    *major = 1;
    *minor = 4;
    return (0);
}

unsigned int ObsalinVideoGetMonitorSN(int nMonitor, unsigned char *serial, int nSize)
{
    if (!isMonitor(nMonitor))
        return (ERR_NO_MONITOR);
    snprintf((char *)serial, nSize, "OBS%07d", 1001 + nMonitor);
    return (0);
}

/* With bWait, true when the program exits 0; without, true once it has started. */
int ObsalinExecute(const char *path, const char *args, const char *dir, int bWait)
{
    pid_t pid;
    int nStatus;

    if (0 != stubSpawn(path, args, dir, 0, &pid))
        return (0);
    if (!bWait)
        return (1);
    return (pid == waitpid(pid, &nStatus, 0) && WIFEXITED(nStatus) && 0 == WEXITSTATUS(nStatus));
}

/* Does not reboot this machine. */
unsigned int ObsalinRebootSystem(void)
{
    fprintf(stderr, "ObsalinMtApi stand-in: a reboot of the system was asked for\n");
    return (0);
}
