/*
 * STAND-IN, not the real library: a replacement for the Steam client library (libsteam_api.so),
 * which is proprietary and talks to a running Steam client. It exports exactly the functions that
 * src/PlatformAPI/Desktop/Steam/SteamAPI.cs binds. Init and RequestCurrentStats succeed, and
 * achievements and int/float stats are kept in memory by name. Each achievement set is written
 * to standard output as one line, so that a run shows them.
 */
#include <stdio.h>
#include <string.h>
#include <stdint.h>

#define MAX_ENTRIES 256
#define MAX_NAME 128

typedef struct
{
    char name[MAX_NAME];
    int32_t intValue;
    float floatValue;
} Entry;

static Entry s_achievements[MAX_ENTRIES];
static int s_achievementCount;
static Entry s_stats[MAX_ENTRIES];
static int s_statCount;
static int s_userStats = 1;
static int s_user = 1;

static Entry *Find(Entry *entries, int *count, const char *name, int create)
{
    for (int i = 0; i < *count; i++)
    {
        if (strcmp(entries[i].name, name) == 0)
        {
            return &entries[i];
        }
    }
    if (!create || *count == MAX_ENTRIES)
    {
        return NULL;
    }
    Entry *entry = &entries[(*count)++];
    memset(entry, 0, sizeof(Entry));
    strncpy(entry->name, name, MAX_NAME - 1);
    return entry;
}

unsigned char SteamAPI_Init(void) { return 1; }
void SteamAPI_RunCallbacks(void) {}
unsigned char SteamAPI_RestartAppIfNecessary(uint32_t appId) { return 0; }
void SteamAPI_Shutdown(void) { fflush(stdout); }
int SteamAPI_GetHSteamPipe(void) { return 1; }

void *SteamAPI_SteamUserStats_v012(void) { return &s_userStats; }
unsigned char SteamAPI_ISteamUserStats_RequestCurrentStats(void *self) { return 1; }
unsigned char SteamAPI_ISteamUserStats_StoreStats(void *self) { return 1; }

unsigned char SteamAPI_ISteamUserStats_SetAchievement(void *self, const char *name)
{
    Entry *entry = Find(s_achievements, &s_achievementCount, name, 1);
    if (entry == NULL)
    {
        return 0;
    }
    entry->intValue = 1;
    printf("steam stand-in: achievement set: %s\n", name);
    fflush(stdout);
    return 1;
}

unsigned char SteamAPI_ISteamUserStats_ClearAchievement(void *self, const char *name)
{
    Entry *entry = Find(s_achievements, &s_achievementCount, name, 1);
    if (entry == NULL)
    {
        return 0;
    }
    entry->intValue = 0;
    return 1;
}

/* The C# side marshals `ref bool` as a 4-byte BOOL. */
unsigned char SteamAPI_ISteamUserStats_GetAchievement(void *self, const char *name, int32_t *achieved)
{
    Entry *entry = Find(s_achievements, &s_achievementCount, name, 0);
    *achieved = entry != NULL && entry->intValue != 0;
    return 1;
}

unsigned char SteamAPI_ISteamUserStats_SetStatInt32(void *self, const char *name, int32_t value)
{
    Entry *entry = Find(s_stats, &s_statCount, name, 1);
    if (entry == NULL)
    {
        return 0;
    }
    entry->intValue = value;
    return 1;
}

unsigned char SteamAPI_ISteamUserStats_SetStatFloat(void *self, const char *name, float value)
{
    Entry *entry = Find(s_stats, &s_statCount, name, 1);
    if (entry == NULL)
    {
        return 0;
    }
    entry->floatValue = value;
    return 1;
}

unsigned char SteamAPI_ISteamUserStats_GetStatInt32(void *self, const char *name, int32_t *value)
{
    Entry *entry = Find(s_stats, &s_statCount, name, 1);
    *value = entry != NULL ? entry->intValue : 0;
    return entry != NULL;
}

unsigned char SteamAPI_ISteamUserStats_GetStatFloat(void *self, const char *name, float *value)
{
    Entry *entry = Find(s_stats, &s_statCount, name, 1);
    *value = entry != NULL ? entry->floatValue : 0.0f;
    return entry != NULL;
}

/* `bool achievementsToo` arrives as a 4-byte BOOL. */
unsigned char SteamAPI_ISteamUserStats_ResetAllStats(void *self, int32_t achievementsToo)
{
    s_statCount = 0;
    if (achievementsToo)
    {
        s_achievementCount = 0;
    }
    return 1;
}

void *SteamAPI_SteamUser_v021(void) { return &s_user; }
uint64_t SteamAPI_ISteamUser_GetSteamID(void *self) { return 76561197960265729ULL; }

void SteamAPI_ManualDispatch_Init(void) {}
void SteamAPI_ManualDispatch_RunFrame(int pipe) {}
unsigned char SteamAPI_ManualDispatch_GetNextCallback(int pipe, void *message) { return 0; }
void SteamAPI_ManualDispatch_FreeLastCallback(int pipe) {}
