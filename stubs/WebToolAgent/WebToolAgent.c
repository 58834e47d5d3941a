/*
 * WebToolAgent stand-in.
 *
 * This is NOT the device agent. The real WebToolAgent.dll is a device host (it drives the
 * headsets, downloads firmware and updates devices) and is not rebuilt here. This plain C file
 * stands in for it: it exports every function that HeadSetupProUI declares with
 * [DllImport("WebToolAgent.dll")], with the same signature and the Cdecl calling convention, and
 * answers through the two callbacks the UI hands it (ISetUICallBack, IStartAgentThread), with the
 * event codes of src/Constants/AgentEventMap.cs.
 *
 * Connected devices: the JSON file named by the environment variable WEBTOOLAGENT_DEVICES,
 * written by the user. It holds the array that MainWindowViewModel.GetConnectedDevices reads into
 * List<DeviceInfo>, for example
 *   [{"deviceName":"Headset A","deviceId":"A1","firmwareVersion":"1.0","deviceNewFwVersion":"1.1",
 *     "updateAvailable":true,"ifwAdapter":5,"iIsUsb":true,
 *     "configs":"[{\"FeatureName\":\"Busy_Light\",\"FeatureValue\":\"On\"}]"}]
 * ("configs" is a string holding a JSON array of Configuration). A device without a devicePath
 * gets "WebToolAgent#" and its deviceId (or its place in the list). The file is read at the first
 * call and again by IInitializeAgentAsync, which answers CALLBACK_INIATILIZATION_FAILED when the
 * file named does not exist; setters and updates change the copy in memory only. While the agent
 * runs, the file is checked about once a second: when its text changed, its devices replace the
 * list (a device whose entry is unchanged keeps what was changed in memory), as when a headset is
 * plugged in or out, and REFRESHUI follows. At start and after each change the stand-in sends what
 * the list implies: the call state (idle, or not connected when no device is listed), updates
 * available (a device with "updateAvailable": true), one or several recovery devices
 * ("isRecoveryDevice": true) and a forced update ("forceUpdate": true; IUpdatesForDevices gives
 * those device ids, schedule 1, and as postpone attempt 1 + the postpones so far). A device whose
 * hardware needs the user during an update names that prompt, e.g. "updatePrompt": 2360 (put the
 * headset on the cradle) or 2340 (connect the paired device): its update sends it before the upload
 * and goes on at IGetDeviceUpdateStatus(1); IChangeState stops it.
 * The softphone settings (IExposeCCSettingstoUI) live in memory and start as CC_DEFAULT; saving
 * a default headset there marks that device isDefault in the list, and a busy light level saved
 * there becomes that of each device that has one.
 *
 * Events that a person causes at the headset or that come from the cloud: each line added to the
 * file named by WEBTOOLAGENT_EVENTS while the program runs is sent once, in order: "CODE VALUE1
 * VALUE2" (numbers; the values default to 0) through the UI callback, a line that starts with '{'
 * (a generic JSON event) through the generic one; after a SilentUpdate event the stand-in updates
 * the device its payload names, as the agent does.
 *
 * A newer HeadSetup Pro: WEBTOOLAGENT_NEW_VERSION, WEBTOOLAGENT_NEW_EXE (its installer) and
 * WEBTOOLAGENT_RELEASE_NOTES (a file) answer IGetNewAgentVersion, IGetNewAgentExe and
 * ICfgMgrGetAgentReleaseNotesPath when set.
 *
 * Log: IUILog and IUILogError append to %ProgramData%\Fenlanix\HeadSetup Pro\Logs\HeadSetupPro.log,
 * the file the options menu opens (elsewhere: $ProgramData/..., else /usr/share/..., as .NET's
 * CommonApplicationData).
 *
 * Build: build.sh (Linux: WebToolAgent.dll.so; --windows: WebToolAgent.dll with mingw-w64).
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#ifdef _WIN32
#include <windows.h>
#include <objbase.h>
#define API __declspec(dllexport)
#define CCALL __cdecl
#define UICALL __stdcall /* delegates without UnmanagedFunctionPointer are Winapi */
#define SEP "\\"
#define MKDIR(p) CreateDirectoryA(p, NULL)
#define RMDIR(p) RemoveDirectoryA(p)
#define SLEEP_MS(ms) Sleep(ms)
#define RESULT_ALLOC(n) CoTaskMemAlloc(n) /* the marshaler frees LPStr results with CoTaskMemFree */
#define DEFAULT_ROOT "C:\\ProgramData"
static SRWLOCK lock = SRWLOCK_INIT;
#define LOCK() AcquireSRWLockExclusive(&lock)
#define UNLOCK() ReleaseSRWLockExclusive(&lock)
#define JOB_RET DWORD WINAPI
typedef LPTHREAD_START_ROUTINE thread_fn;
#else
#include <pthread.h>
#include <sys/stat.h>
#include <unistd.h>
#define API __attribute__((visibility("default")))
#define CCALL
#define UICALL
#define SEP "/"
#define MKDIR(p) mkdir(p, 0755)
#define RMDIR(p) rmdir(p)
#define SLEEP_MS(ms) usleep((ms) * 1000)
#define RESULT_ALLOC(n) malloc(n) /* .NET frees LPStr results with free() here */
#define DEFAULT_ROOT "/usr/share"
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
#define LOCK() pthread_mutex_lock(&lock)
#define UNLOCK() pthread_mutex_unlock(&lock)
#define JOB_RET void *
typedef void *(*thread_fn)(void *);
#endif

/* The AgentEventMap.EventMap codes this stand-in sends. */
enum EventMap {
    SHOW_PROGRESS_BAR = 2525,
    ENABLE_OK_BUTTON = 2524,
    FW_DOWNLOAD_COMPLETED = 2278,
    FW_UPLOAD_COMPLETED = 2286,
    DEVICE_START_DOWNLOAD = 2301,
    DEVICE_START_UPLOAD = 2305,
    UPDATE_FAILED = 2291,
    UPDATE_SUCCESSFUL = 2290,
    REFRESHUI = 2526,
    CALLBACK_INIATILIZATION_DONE = 2324,
    CALLBACK_SHUTDOWN_DONE = 2325,
    CALLBACK_UPDATE_AVAILABLE_CFU = 2344,
    CALLBACK_DOWNLOADING_CFU = 2345,
    CALLBACK_NO_UPDFATES_CFU = 2346,
    CALLBACK_CONFIG_SUCCESS = 2349,
    CALLBACK_CONFIG_FAILED = 2350,
    CALLBACK_LOCK_TOGGLED = 2378,
    CALLBACK_INIATILIZATION_FAILED = 2379,
    CALLBACK_CC_STATE_CHANGE = 2358, /* value1: an IconState */
    UPDATES_AVAILABLE = 2328,
    UPDATE_AVAILABLE_FORCE = 2329,
    CALLBACK_MULTIPLE_RECOVERY_FOUND = 2367,
    CALLBACK_RECOVERY_DEV_IN_DFU = 2368
};

/* The AgentEventMap.IconState values the device list implies. */
enum IconState { HS_NOT_CONNECTED = 0, HS_IDLE = 1 };

/* MainWindowViewModel.CallbackDelegate(int, IntPtr, IntPtr) and NewCallbackDelegate(string). */
typedef void (UICALL *ui_callback)(int msg, intptr_t value1, intptr_t value2);
typedef void (UICALL *generic_callback)(const char *incomingEvent);

#define SOFTPHONE_ID "HeadSetupPro" /* the id the UI saves softphone settings under */
/* Every call control feature the softphone tab reads, and two softphones of MapSoftphoneNames.txt. */
#define CC_DEFAULT "{\"CCConfigs\":[{\"FeatureName\":\"Default_Headset_HSUP\",\"FeatureValue\":\"\"}," \
    "{\"FeatureName\":\"Default_Softphone_HSUP\",\"FeatureValue\":\"ZelvoraCall\"}," \
    "{\"FeatureName\":\"Pause_Media_HSUP\",\"FeatureValue\":\"Pause_Media_Disabled_HSUP\"}," \
    "{\"FeatureName\":\"Disable_Call_Control_HSUP\",\"FeatureValue\":\"Disable_Call_Control_Disabled_HSUP\"}," \
    "{\"FeatureName\":\"Always_Audio_HSUP\",\"FeatureValue\":\"Always_Audio_OFF_HSUP\"}," \
    "{\"FeatureName\":\"Busy_Light_Integration_Level_HSUP\",\"FeatureValue\":\"Automatic_Busy_Light_HSUP\"}," \
    "{\"FeatureName\":\"Transfer_Call_HSUP\",\"FeatureValue\":\"Transfer_Call_Enabled_HSUP\"}," \
    "{\"FeatureName\":\"Busy_Light_HSUP\",\"FeatureValue\":\"\"},{\"FeatureName\":\"Headset_Status_Sync_HSUP\",\"FeatureValue\":\"\"}," \
    "{\"FeatureName\":\"Mute_Notification_HSUP\",\"FeatureValue\":\"\"}],\"SPDetails\":[" \
    "{\"SPName\":\"ZelvoraCall\",\"IsCallTransferable\":true},{\"SPName\":\"TallinoMeet\",\"IsCallTransferable\":false}]}"
#define STEP_MS 250                 /* pause between the progress events of an update */

static ui_callback ui_cb;
static generic_callback generic_cb;
static char *devices;  /* the device list as changed by setters and updates */
static char *original; /* the device list as read from the file */
static char *cc;       /* the softphone settings (SoftPhoneSettings JSON) */
static char *seen;     /* the device file's text as last read, to notice a change */
static int running;    /* started (IInitializeAgentAsync) and not shut down: the device file is watched */
static int postponed;  /* the postpones of the forced update so far (IWaitforPostponeUpdates) */
static long events_at = -1; /* how much of the events file has been sent */
static volatile int generation; /* a new update, IChangeState and exit stop the running update */
static volatile int answered;   /* the user answered Continue (IGetDeviceUpdateStatus(1)) to the update's prompt */

/* ---- log ---- */

/* The log folder, created when missing. */
static void log_dir(char *path, size_t size)
{
    const char *root = getenv("ProgramData");
    char *s;
    snprintf(path, size, "%s" SEP "Fenlanix" SEP "HeadSetup Pro" SEP "Logs", root ? root : DEFAULT_ROOT);
    for (s = path + 1; *s; s++)
        if (*s == SEP[0]) { *s = 0; MKDIR(path); *s = SEP[0]; }
    MKDIR(path);
}

static void log_line(const char *level, const char *msg)
{
    char path[1024], stamp[32];
    time_t now = time(NULL);
    FILE *f;
    log_dir(path, sizeof path);
    strncat(path, SEP "HeadSetupPro.log", sizeof path - strlen(path) - 1);
    if (!(f = fopen(path, "a")))
        return;
    strftime(stamp, sizeof stamp, "%Y-%m-%d %H:%M:%S", localtime(&now));
    fprintf(f, "%s %s %s\n", stamp, level, msg ? msg : "");
    fclose(f);
}

/* ---- minimal JSON text work ---- */

static const char *ws(const char *p)
{
    while (*p && strchr(" \t\r\n", *p))
        p++;
    return p;
}

/* The end of the JSON value at p. */
static const char *skip(const char *p)
{
    int depth = 0;
    p = ws(p);
    do {
        if (*p == '"') {
            for (p++; *p && *p != '"'; p++)
                if (*p == '\\' && p[1])
                    p++;
        } else if (*p == '{' || *p == '[') {
            depth++;
        } else if (*p == '}' || *p == ']') {
            depth--;
        } else if (depth == 0) {
            while (*p && !strchr(",:}] \t\r\n", *p))
                p++;
            return p;
        }
        if (*p)
            p++;
    } while (*p && depth > 0);
    return p;
}

static char *copy(const char *from, const char *to)
{
    char *r = malloc(to - from + 1);
    memcpy(r, from, to - from);
    r[to - from] = 0;
    return r;
}

/* The value of member key of the object at p, or NULL. */
static const char *member(const char *p, const char *key)
{
    size_t n = strlen(key);
    if (*(p = ws(p)) != '{')
        return NULL;
    for (p = ws(p + 1); *p == '"'; p = ws(p + 1)) {
        const char *k = p + 1, *v = ws(skip(p));
        if (*v != ':')
            return NULL;
        v = ws(v + 1);
        if ((size_t)(skip(p) - k) == n + 1 && !strncmp(k, key, n))
            return v;
        if (*(p = ws(skip(v))) != ',')
            return NULL;
    }
    return NULL;
}

/* The element of the array at p whose member key starts with the JSON text raw, or NULL. */
static const char *find(const char *p, const char *key, const char *raw)
{
    size_t n = strlen(raw);
    if (*(p = ws(p)) != '[')
        return NULL;
    for (p = ws(p + 1); *p == '{'; p = ws(p + 1)) {
        const char *v = member(p, key);
        if (v && (size_t)(skip(v) - v) >= n && !strncmp(v, raw, n))
            return p;
        if (*(p = ws(skip(p))) != ',')
            return NULL;
    }
    return NULL;
}

/* Replaces the text from a to b of the string *t with s. */
static void splice(char **t, const char *a, const char *b, const char *s)
{
    size_t head = a - *t, n = strlen(s);
    char *r = malloc(head + n + strlen(b) + 1);
    memcpy(r, *t, head);
    memcpy(r + head, s, n);
    strcpy(r + head + n, b);
    free(*t);
    *t = r;
}

/* Sets member key of the object at obj, inside *t, to the JSON text raw. */
static void set(char **t, const char *obj, const char *key, const char *raw)
{
    const char *v = member(obj, key), *o = ws(obj);
    char *m;
    if (v) {
        splice(t, v, skip(v), raw);
        return;
    }
    m = malloc(strlen(key) + strlen(raw) + 5);
    sprintf(m, "\"%s\":%s%s", key, raw, *ws(o + 1) == '}' ? "" : ",");
    splice(t, o + 1, o + 1, m);
    free(m);
}

/* The JSON string literal for s. */
static char *quote(const char *s)
{
    char *r = malloc(strlen(s) * 6 + 3), *q = r;
    *q++ = '"';
    for (; *s; s++) {
        if (*s == '"' || *s == '\\')
            *q++ = '\\';
        if ((unsigned char)*s < 0x20)
            q += sprintf(q, "\\u%04x", *s);
        else
            *q++ = *s;
    }
    strcpy(q, "\"");
    return r;
}

/* The text of the JSON string literal at p ("" when p is no string); \uXXXX is kept as it is. */
static char *unquote(const char *p)
{
    const char *e = skip(p);
    char *r = malloc(e - p + 1), *q = r;
    if (*(p = ws(p)) == '"')
        for (p++; p < e - 1; p++) {
            if (*p != '\\' || p + 1 >= e - 1) {
                *q++ = *p;
                continue;
            }
            switch (*++p) {
            case 'n': *q++ = '\n'; break;
            case 't': *q++ = '\t'; break;
            case 'r': *q++ = '\r'; break;
            case 'b': *q++ = '\b'; break;
            case 'f': *q++ = '\f'; break;
            case 'u': *q++ = '\\'; *q++ = 'u'; break;
            default: *q++ = *p; /* \" \\ \/ */
            }
        }
    *q = 0;
    return r;
}

/* Merges the Configuration array changes into the array *list: a feature already there takes
 * the new FeatureValue (and the Options sent with it), a new feature is appended. */
static void merge(char **list, const char *changes)
{
    const char *c = ws(changes);
    if (*ws(*list) != '[') {
        free(*list);
        *list = strdup("[]");
    }
    if (*c != '[')
        return;
    for (c = ws(c + 1); *c == '{'; c = ws(c + 1)) {
        const char *name = member(c, "FeatureName"), *value = member(c, "FeatureValue"), *options = member(c, "Options"), *f;
        /* A null value (the UI sends the paired device list so) keeps the feature as it is. */
        if (name && value && strncmp(value, "null", 4)) {
            char *n = copy(name, skip(name)), *v = copy(value, skip(value));
            if ((f = find(*list, "FeatureName", n))) {
                set(list, f, "FeatureValue", v);
                if (options && *options == '[') { /* e.g. a new custom LED colour among them */
                    char *o = copy(options, skip(options));
                    set(list, find(*list, "FeatureName", n), "Options", o);
                    free(o);
                }
            } else {
                char *e = copy(c, skip(c)), *add = malloc(strlen(e) + 2);
                const char *end = skip(*list) - 1;
                sprintf(add, "%s%s", *ws(ws(*list) + 1) == ']' ? "" : ",", e);
                splice(list, end, end, add);
                free(e);
                free(add);
            }
            free(n);
            free(v);
        }
        if (*(c = ws(skip(c))) != ',')
            break;
    }
}

/* ---- state ---- */

static char *read_file(const char *path)
{
    FILE *f = path ? fopen(path, "rb") : NULL;
    char *r;
    long n;
    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    n = ftell(f);
    fseek(f, 0, SEEK_SET);
    r = malloc(n + 1);
    r[fread(r, 1, n, f)] = 0;
    fclose(f);
    if (!strncmp(r, "\xEF\xBB\xBF", 3))
        memmove(r, r + 3, strlen(r + 3) + 1);
    return r;
}

/* Whether the JSON values at a and b are the same but for the white space between their parts. */
static int same(const char *a, const char *b)
{
    const char *ea = skip(a), *eb = skip(b);
    int text = 0;
    for (;; a++, b++) {
        if (!text) {
            while (a < ea && strchr(" \t\r\n", *a))
                a++;
            while (b < eb && strchr(" \t\r\n", *b))
                b++;
        }
        if (a == ea || b == eb)
            return a == ea && b == eb;
        if (*a != *b)
            return 0;
        if (*a == '"')
            text = !text;
        else if (text && *a == '\\' && (++a == ea || ++b == eb || *a != *b))
            return 0;
    }
}

/* The element i of the JSON array list, or, past its end, the text after the last one. */
static const char *nth(const char *list, int i)
{
    const char *d = ws(ws(list) + 1);
    while (i-- > 0 && *d == '{')
        d = ws(ws(skip(d)) + 1);
    return d;
}

/* Gives each device of the list *t that has no devicePath one of its own: "WebToolAgent#" and its
 * deviceId, or its place in the list; a relative releaseNotesPath is taken as beside the file. */
static void add_paths(char **t, const char *file)
{
    const char *d, *v, *dir_end = file ? file + strlen(file) : NULL;
    char path[64], *text, *raw;
    int i;
    while (dir_end && dir_end > file && !strchr("/\\", dir_end[-1]))
        dir_end--;
    for (i = 0; *(d = nth(*t, i)) == '{'; i++) {
        if ((v = member(d, "releaseNotesPath")) && *v == '"' && dir_end > file) {
            text = unquote(v);
            if (*text && !strchr("/\\", *text) && text[1] != ':') {
                raw = malloc(dir_end - file + strlen(text) + 1);
                sprintf(raw, "%.*s%s", (int)(dir_end - file), file, text);
                free(text);
                text = quote(raw);
                free(raw);
                set(t, d, "releaseNotesPath", text);
                d = nth(*t, i);
            }
            free(text);
        }
        if (member(d, "devicePath"))
            continue;
        text = (v = member(d, "deviceId")) ? unquote(v) : strdup("");
        if (*text)
            snprintf(path, sizeof path, "WebToolAgent#%.48s", text);
        else
            snprintf(path, sizeof path, "WebToolAgent#%d", i);
        raw = quote(path);
        set(t, d, "devicePath", raw);
        free(raw);
        free(text);
    }
}

/* Reads the device file (again when again is set); the caller holds the lock. Returns 0 when the
 * file named by WEBTOOLAGENT_DEVICES cannot be read. */
static int load(int again)
{
    const char *path = getenv("WEBTOOLAGENT_DEVICES");
    if (devices && !again)
        return 1;
    free(devices);
    free(original);
    free(seen);
    seen = read_file(path);
    original = seen ? strdup(seen) : NULL;
    if (!original || *ws(original) != '[') {
        log_line("ERROR", "WebToolAgent stand-in: WEBTOOLAGENT_DEVICES names no readable JSON array; no devices");
        free(original);
        original = strdup("[]");
    }
    add_paths(&original, path);
    devices = strdup(original);
    if (!cc)
        cc = strdup(CC_DEFAULT);
    return seen || !path;
}

/* The device file changed: its devices replace the list, and a device whose entry is as before
 * keeps what setters and updates changed; the caller holds the lock. */
static void reload(void)
{
    char *old = original, *kept = devices, *raw, *entry;
    const char *d, *id, *before, *now;
    int i;
    original = devices = NULL;
    load(1);
    for (i = 0; *(d = nth(original, i)) == '{'; i++) {
        if (!(id = member(d, "deviceId")))
            continue;
        raw = copy(id, skip(id));
        before = find(old, "deviceId", raw);
        now = find(kept, "deviceId", raw);
        if (before && now && same(before, d)) {
            entry = copy(now, skip(now));
            d = nth(devices, i);
            splice(&devices, d, skip(d), entry);
            free(entry);
        }
        free(raw);
    }
    free(old);
    free(kept);
}

/* The device ids marked for a forced update ("forceUpdate": true), joined by '/', into buf
 * (size bytes); the caller holds the lock. Returns their number. */
static int forced_ids(char *buf, size_t size)
{
    const char *d, *id;
    char *text;
    int i, n = 0;
    *buf = 0;
    for (i = 0; *(d = nth(devices, i)) == '{'; i++)
        if ((id = member(d, "forceUpdate")) && !strncmp(id, "true", 4) && (id = member(d, "deviceId"))) {
            text = unquote(id);
            snprintf(buf + strlen(buf), size - strlen(buf), "%s%s", n++ ? "/" : "", text);
            free(text);
        }
    return n;
}

/* The device list key for a device id: the UI cuts ids to 19 characters, so such an id is
 * matched as a prefix. */
static char *id_key(const char *id)
{
    char *raw = quote(id ? id : "");
    if (id && strlen(id) == 19)
        raw[strlen(raw) - 1] = 0;
    return raw;
}

static int has_device(const char *key, const char *raw)
{
    int found;
    LOCK();
    load(0);
    found = find(devices, key, raw) != NULL;
    UNLOCK();
    return found;
}

/* After an update: no forced update is left and the device is no longer a recovery device; after
 * one from the cloud, the new firmware is current and no update is left. */
static void mark_updated(const char *key, const char *raw, int cloud)
{
    const char *d, *v;
    LOCK();
    if (cloud && (d = find(devices, key, raw)) && (v = member(d, "deviceNewFwVersion")) && *v == '"') {
        char *version = copy(v, skip(v));
        set(&devices, d, "firmwareVersion", version);
        free(version);
    }
    if (cloud && (d = find(devices, key, raw)))
        set(&devices, d, "updateAvailable", "false");
    if ((d = find(devices, key, raw)) && member(d, "forceUpdate"))
        set(&devices, d, "forceUpdate", "false");
    if ((d = find(devices, key, raw)) && member(d, "isRecoveryDevice"))
        set(&devices, d, "isRecoveryDevice", "false");
    UNLOCK();
}

/* Marks the device whose deviceName is the JSON string name as the default headset (isDefault),
 * and no other; as the Softphone tab reads it back, a name offered as "name (bt)" is matched by
 * the part before the '('. The caller holds the lock. */
static void set_default(const char *name)
{
    const char *d, *v;
    char *text = unquote(name), *cut = strchr(text, '('), *other;
    int i;
    for (cut = cut ? cut : text + strlen(text); cut > text && strchr(" \t\r\n", cut[-1]); cut--)
        ;
    *cut = 0;
    for (i = 0; *(d = nth(devices, i)) == '{'; i++) {
        other = (v = member(d, "deviceName")) ? unquote(v) : NULL;
        set(&devices, d, "isDefault", other && !strcmp(other, ws(text)) ? "true" : "false");
        free(other);
    }
    free(text);
}

/* Merges changes into the configs of the device at d in the list (when feature is given, only if
 * they hold it); the caller holds the lock. */
static void merge_configs(const char *d, const char *changes, const char *feature)
{
    const char *v = member(d, "configs");
    char *list = v ? unquote(v) : strdup("[]"), *text;
    if (!feature || find(list, "FeatureName", feature)) {
        merge(&list, changes);
        text = quote(list);
        set(&devices, d, "configs", text);
        free(text);
    }
    free(list);
}

/* Merges the Configuration entry into the configs of each device that has its feature; the caller
 * holds the lock. */
static void spread(const char *entry)
{
    const char *d, *name = member(entry, "FeatureName");
    char *feature = copy(name, skip(name)), *change = malloc(skip(entry) - entry + 3);
    int i;
    sprintf(change, "[%.*s]", (int)(skip(entry) - entry), entry);
    for (i = 0; *(d = nth(devices, i)) == '{'; i++)
        merge_configs(d, change, feature);
    free(change);
    free(feature);
}

/* Merges changes into the configs of the device id, or into the softphone settings; 0 when
 * there is no such device. */
static int store_configs(const char *id, const char *changes)
{
    const char *d, *v;
    char *raw = id_key(id), *list;
    int found = 1;
    LOCK();
    load(0);
    if (id && !strcmp(id, SOFTPHONE_ID)) {
        v = member(cc, "CCConfigs");
        list = v ? copy(v, skip(v)) : strdup("[]");
        merge(&list, changes);
        set(&cc, cc, "CCConfigs", list);
        free(list);
        if ((d = find(changes, "FeatureName", "\"Default_Headset_HSUP\"")) && (v = member(d, "FeatureValue")))
            set_default(v);
        if ((d = find(changes, "FeatureName", "\"Busy_Light_Integration_Level_HSUP\"")))
            spread(d);
    } else if ((d = find(devices, "deviceId", raw))) {
        merge_configs(d, changes, NULL);
    } else {
        found = 0;
    }
    UNLOCK();
    free(raw);
    return found;
}

/* Puts back the configs of the device file for the device id (one feature, or all when feature
 * is empty), or puts back the default softphone settings; 0 when there is no such device. */
static int reset_configs(const char *id, const char *feature)
{
    const char *d, *v, *f;
    char *raw = id_key(id), *name = quote(feature ? feature : ""), *list = NULL, *changes = NULL;
    int found = 1;
    LOCK();
    load(0);
    if (id && !strcmp(id, SOFTPHONE_ID)) {
        free(cc);
        cc = strdup(CC_DEFAULT);
        set_default("\"\""); /* no default headset */
    } else if ((d = find(original, "deviceId", raw)) && find(devices, "deviceId", raw)) {
        list = (v = member(d, "configs")) ? unquote(v) : strdup("[]");
        if (!feature || !*feature) {
            changes = strdup(list);
        } else if ((f = find(list, "FeatureName", name))) {
            changes = malloc(skip(f) - f + 3);
            sprintf(changes, "[%.*s]", (int)(skip(f) - f), f);
        }
    } else {
        found = 0;
    }
    UNLOCK();
    if (changes)
        store_configs(id, changes);
    free(changes);
    free(list);
    free(name);
    free(raw);
    return found;
}

/* ---- events, sent from a thread of their own as the agent does ---- */

struct job {
    int n, step_ms, gen; /* gen: the update generation, 0 when not an update */
    int ev[12][3];
    int wait; /* the number of events after which the update waits for the user's answer, 0 for none */
    const char *key; /* device to mark updated at UPDATE_SUCCESSFUL */
    int cloud;       /* the update came from the cloud */
    char *raw;
    char *generic; /* a generic JSON event sent at the end */
};

static struct job *job(int step_ms)
{
    struct job *j = calloc(1, sizeof *j);
    j->step_ms = step_ms;
    return j;
}

static void add(struct job *j, int msg, int value1, int value2)
{
    j->ev[j->n][0] = msg;
    j->ev[j->n][1] = value1;
    j->ev[j->n++][2] = value2;
}

static JOB_RET run(void *arg)
{
    struct job *j = arg;
    int i;
    for (i = 0; i < j->n; i++) {
        ui_callback cb;
        SLEEP_MS(j->step_ms);
        if (j->gen && j->gen != generation)
            break;
        if (j->ev[i][0] == UPDATE_SUCCESSFUL && j->key)
            mark_updated(j->key, j->raw, j->cloud);
        if (i + 1 == j->wait)
            answered = 0;
        if ((cb = ui_cb))
            cb(j->ev[i][0], j->ev[i][1], j->ev[i][2]);
        while (i + 1 == j->wait && !answered && j->gen == generation)
            SLEEP_MS(100);
    }
    if (j->generic) {
        generic_callback cb = generic_cb;
        SLEEP_MS(j->step_ms);
        if (cb)
            cb(j->generic);
    }
    free(j->raw);
    free(j->generic);
    free(j);
    return 0;
}

static void start(thread_fn fn, void *arg)
{
#ifdef _WIN32
    HANDLE h = CreateThread(NULL, 0, fn, arg, 0, NULL);
    if (h)
        CloseHandle(h);
#else
    pthread_t t;
    if (!pthread_create(&t, NULL, fn, arg))
        pthread_detach(t);
#endif
}

static void post(struct job *j) { start(run, j); }

/* Adds the events the device list implies: the call state, updates available, one or several
 * recovery devices, a forced update; the caller holds the lock. */
static void implied(struct job *j)
{
    const char *d, *v;
    char ids[4096];
    int i, recovery = 0;
    for (i = 0; *(d = nth(devices, i)) == '{'; i++)
        recovery += (v = member(d, "isRecoveryDevice")) && !strncmp(v, "true", 4);
    add(j, CALLBACK_CC_STATE_CHANGE, i ? HS_IDLE : HS_NOT_CONNECTED, 0);
    if (find(devices, "updateAvailable", "true"))
        add(j, UPDATES_AVAILABLE, 0, 0);
    if (recovery)
        add(j, recovery == 1 ? CALLBACK_RECOVERY_DEV_IN_DFU : CALLBACK_MULTIPLE_RECOVERY_FOUND, 0, 0);
    if (forced_ids(ids, sizeof ids))
        add(j, UPDATE_AVAILABLE_FORCE, 0, 0);
}

/* An update of the device whose member key is value (true when NULL): progress, with the device's
 * updatePrompt before the upload, waiting for the answer; then UPDATE_SUCCESSFUL, ENABLE_OK_BUTTON
 * and REFRESHUI (the device back with its new firmware), or UPDATE_FAILED and ENABLE_OK_BUTTON
 * when there is no such device or the file cannot be read. */
static void update(const char *key, const char *value, const char *file)
{
    struct job *j = job(STEP_MS);
    int cloud = !file || !*file, found, prompt;
    FILE *f = cloud ? NULL : fopen(file, "rb");
    const char *d, *v;
    char msg[1200];
    j->raw = !strcmp(key, "deviceId") ? id_key(value) : value ? quote(value) : strdup("true");
    j->gen = ++generation;
    LOCK();
    load(0);
    found = (d = find(devices, key, j->raw)) != NULL;
    prompt = found && (v = member(d, "updatePrompt")) ? atoi(v) : 0;
    UNLOCK();
    if (found && (cloud || f)) {
        add(j, SHOW_PROGRESS_BAR, 0, 0);
        if (cloud) {
            add(j, DEVICE_START_DOWNLOAD, 0, 10);
            add(j, FW_DOWNLOAD_COMPLETED, 0, 40);
        }
        if (prompt) {
            add(j, prompt, 0, 0);
            j->wait = j->n;
        }
        j->key = key;
        j->cloud = cloud;
        add(j, DEVICE_START_UPLOAD, 0, 50);
        add(j, FW_UPLOAD_COMPLETED, 0, 90);
        add(j, UPDATE_SUCCESSFUL, 0, 100);
    } else {
        add(j, UPDATE_FAILED, 0, 100);
    }
    add(j, ENABLE_OK_BUTTON, 0, 0);
    if (j->key)
        add(j, REFRESHUI, 0, 0);
    if (f)
        fclose(f);
    snprintf(msg, sizeof msg, "WebToolAgent stand-in: update of %s %s from %s: %s", key, value ? value : "",
             cloud ? "the cloud" : file, j->ev[0][0] == UPDATE_FAILED ? "failed" : "started");
    log_line("INFO", msg);
    post(j);
}

/* The answer to a configuration call: success and a refreshed device list, or failure. */
static void config_done(int ok)
{
    struct job *j = job(0);
    add(j, ok ? CALLBACK_CONFIG_SUCCESS : CALLBACK_CONFIG_FAILED, 0, 0);
    if (ok)
        add(j, REFRESHUI, 0, 0);
    post(j);
}

/* A SilentUpdate event: the agent updates the device its payload names first, from the cloud. */
static void silent(const char *event)
{
    const char *v = member(event, "Payload"), *e;
    char *payload = v ? unquote(v) : NULL, *details = NULL, *id = NULL;
    if (payload && *ws(payload) == '[' && *(e = nth(payload, 0)) == '{' && (v = member(e, "Value")))
        details = unquote(v);
    if (details && *ws(details) == '[' && *(e = nth(details, 0)) == '{' && (v = member(e, "DeviceID")))
        id = unquote(v);
    if (id)
        update("deviceId", id, NULL);
    free(id);
    free(details);
    free(payload);
}

/* Sends each whole line added to the events file since the last look (all of it when the file
 * was emptied); the first look only notes where the file ends. */
static void send_events(void)
{
    char *text = read_file(getenv("WEBTOOLAGENT_EVENTS")), *line, *end;
    long n = text ? (long)strlen(text) : 0;
    int msg, value1, value2;
    if (events_at < 0 || events_at > n)
        events_at = events_at < 0 ? n : 0;
    for (line = text ? text + events_at : NULL; line && (end = strchr(line, '\n')); line = end + 1) {
        ui_callback cb = ui_cb;
        generic_callback gcb = generic_cb;
        *end = 0;
        if (end > line && end[-1] == '\r')
            end[-1] = 0;
        events_at = (long)(end + 1 - text);
        value1 = value2 = 0;
        if (*ws(line) == '{') {
            if (gcb)
                gcb(ws(line));
            if (strstr(line, "\"SilentUpdate\""))
                silent(ws(line));
        } else if (sscanf(line, "%d %d %d", &msg, &value1, &value2) >= 1 && cb) {
            cb(msg, value1, value2);
        }
    }
    free(text);
}

/* About once a second: the events file's new lines are sent, and while the agent runs a changed
 * device file replaces the device list, followed by REFRESHUI and what the list implies. */
static JOB_RET watch(void *arg)
{
    char *text;
    (void)arg;
    for (;; SLEEP_MS(1000)) {
        struct job *j = NULL;
        send_events();
        LOCK();
        text = running && devices ? read_file(getenv("WEBTOOLAGENT_DEVICES")) : NULL;
        /* A file that cannot be read or is not a whole array yet (being saved) waits for the next look. */
        if (text && *ws(text) == '[' && skip(text)[-1] == ']' && (!seen || strcmp(text, seen))) {
            reload();
            j = job(0);
            add(j, REFRESHUI, 0, 0);
            implied(j);
        }
        UNLOCK();
        free(text);
        if (j)
            run(j);
    }
    return 0;
}

/* A newer HeadSetup Pro, as the settings name it (empty when unset). */
static const char *setting(const char *name) { return getenv(name) ? getenv(name) : ""; }

/* Copies s into the caller's StringBuilder buffer (the callers give 4096). */
static void fill(char *buf, const char *s)
{
    if (buf)
        snprintf(buf, 4096, "%s", s);
}

static char *result(const char *s)
{
    char *r = RESULT_ALLOC(strlen(s) + 1);
    if (r)
        strcpy(r, s);
    return r;
}

/* ---- exports ---- */

/* Takes the UI callback; the first call starts watching the device and events files. */
API void CCALL ISetUICallBack(ui_callback fp)
{
    static int watching;
    ui_cb = fp;
    if (!watching++)
        start(watch, NULL);
}

API void CCALL IStartAgentThread(generic_callback fp) { generic_cb = fp; }

/* Reads the device file again, then reports initialisation done (call control available), asks
 * the UI to read the devices and sends what they imply; or, when the file named does not exist,
 * reports that initialisation failed. */
API void CCALL IInitializeAgentAsync(void)
{
    struct job *j = job(0);
    LOCK();
    if ((running = load(1))) {
        add(j, CALLBACK_INIATILIZATION_DONE, 1, 0);
        add(j, REFRESHUI, 0, 0);
        implied(j);
    } else {
        add(j, CALLBACK_INIATILIZATION_FAILED, 0, 0);
    }
    UNLOCK();
    post(j);
}

/* A copy of *text (the device list or the softphone settings) for the caller. */
static char *expose(char *const *text)
{
    char *r;
    LOCK();
    load(0);
    r = result(*text);
    UNLOCK();
    return r;
}

/* The connected devices as JSON. CommonService also declares it as IntPtr(ref int); that form
 * is never called, and the count it would take is not touched. */
API char *CCALL IExposeDatatoUI(void) { return expose(&devices); }

API char *CCALL IExposeCCSettingstoUI(void) { return expose(&cc); }

API void CCALL IUILog(const char *msg) { log_line("INFO", msg); }

API void CCALL IUILogError(const char *msg) { log_line("ERROR", msg); }

API void CCALL IDeviceUpdateAsync(const char *filePath, const char *deviceId, const char *deviceAddress,
                                  const char *mode, int autoUpdate)
{
    (void)deviceAddress, (void)mode, (void)autoUpdate;
    update("deviceId", deviceId, filePath);
}

/* Recovers the connected recovery device, whatever product was chosen for it (it reports no name
 * of its own). */
API void CCALL IRecoverDeviceAsync(const char *filePath, const char *productName, const char *mode)
{
    (void)productName, (void)mode;
    update("isRecoveryDevice", NULL, filePath);
}

/* Cancels the running update: it sends no more events. */
API void CCALL IChangeState(void) { generation++; }

API void CCALL ICheckForUpdates(void)
{
    struct job *j = job(STEP_MS);
    add(j, CALLBACK_DOWNLOADING_CFU, 0, 0);
    add(j, has_device("updateAvailable", "true") || *setting("WEBTOOLAGENT_NEW_VERSION") ? CALLBACK_UPDATE_AVAILABLE_CFU : CALLBACK_NO_UPDFATES_CFU, 0, 0);
    post(j);
}

/* A copy of the FeatureValue JSON text the device id keeps for feature (a JSON string), or NULL. */
static char *kept_value(const char *id, const char *feature)
{
    const char *d, *v, *f;
    char *raw = id_key(id), *list = NULL, *r = NULL;
    LOCK();
    load(0);
    if ((d = find(devices, "deviceId", raw)) && (v = member(d, "configs"))) {
        list = unquote(v);
        if ((f = find(list, "FeatureName", feature)) && (v = member(f, "FeatureValue")))
            r = copy(v, skip(v));
    }
    UNLOCK();
    free(list);
    free(raw);
    return r;
}

/* A changed voice prompt language is then asked about (Voice_Prompt_Activation); the UI sends it
 * to the device with IConfigVPupdate, or puts it back with IResetUserConfig. */
API void CCALL ISetChangedConfigs(const char *deviceId, const char *newConfig)
{
    const char *vp = "\"Voice_Prompt_Language_Duplex_BT\"";
    char *before = kept_value(deviceId, vp), *after = NULL;
    config_done(store_configs(deviceId, newConfig ? newConfig : ""));
    if (before && (after = kept_value(deviceId, vp)) && strcmp(before, after)) {
        struct job *j = job(STEP_MS);
        j->generic = strdup("{\"EventType\":\"Notification\",\"EventSubType\":\"Voice_Prompt_Activation\",\"EventMsg\":\"\",\"Payload\":\"\"}");
        post(j);
    }
    free(after);
    free(before);
}

/* The softphone settings: a whole SoftPhoneSettings object replaces them, a Configuration array
 * is merged into CCConfigs. CommonService declares it without softPhoneId, so that is not read. */
API void CCALL ISetCCConfigSettings(const char *softphoneSettingsData, const char *softPhoneId)
{
    const char *data = softphoneSettingsData ? softphoneSettingsData : "";
    (void)softPhoneId;
    if (*ws(data) == '{') {
        LOCK();
        load(0);
        free(cc);
        cc = strdup(data);
        UNLOCK();
    } else {
        store_configs(SOFTPHONE_ID, data);
    }
}

API void CCALL IResetUserConfig(const char *deviceId, const char *featureName)
{
    config_done(reset_configs(deviceId, featureName));
}

API void CCALL IResetCCUserConfig(void) { reset_configs(SOFTPHONE_ID, ""); }

/* In the paired device list of the device id, the device at the payload's Port ({"Port":2,
 * "DeviceFeature":"Lock" or "Remove"}) has its LockedStatus ("1" locked, "0" not) toggled, or is
 * removed. */
static void change_paired(const char *id, const char *payload)
{
    const char *name = "\"Pairing_List_Handling_Duplex_BT\"", *port = member(payload, "Port"), *d, *v, *f, *e, *end;
    char *raw = id_key(id), *list, *paired, *p, *q;
    LOCK();
    load(0);
    if (port && (d = find(devices, "deviceId", raw)) && (v = member(d, "configs"))) {
        list = unquote(v);
        if ((f = find(list, "FeatureName", name)) && (v = member(f, "FeatureValue"))) {
            paired = unquote(v);
            p = copy(port, skip(port));
            if ((e = find(paired, "Data", p)) && strstr(payload, "\"Lock\"")) {
                v = member(e, "LockedStatus");
                set(&paired, e, "LockedStatus", v && !strncmp(v, "\"1\"", 3) ? "\"0\"" : "\"1\"");
            } else if (e && strstr(payload, "\"Remove\"")) { /* with the comma after it, else before it */
                if (*(end = ws(skip(e))) == ',') {
                    end = ws(end + 1);
                } else {
                    end = skip(e);
                    while (strchr(" \t\r\n", e[-1]))
                        e--;
                    e -= e[-1] == ',';
                }
                splice(&paired, e, end, "");
            }
            q = quote(paired);
            set(&list, find(list, "FeatureName", name), "FeatureValue", q);
            free(q);
            q = quote(list);
            set(&devices, d, "configs", q);
            free(q);
            free(p);
            free(paired);
        }
        free(list);
    }
    UNLOCK();
    free(raw);
}

/* A device or softphone command: a paired device is locked, unlocked or removed, a factory reset
 * puts back the file's configs, anything else is acknowledged. */
API void CCALL IServiceIntfApplyConfig(const char *deviceId, const char *configName, const char *payload)
{
    char *raw = id_key(deviceId);
    int known = has_device("deviceId", raw) || (deviceId && !strcmp(deviceId, SOFTPHONE_ID));
    free(raw);
    if (known && payload && strstr(payload, "\"DeviceFeature\""))
        change_paired(deviceId, payload);
    if (known && payload && strstr(payload, "\"DeviceFeature\":\"Lock\"")) {
        struct job *j = job(0);
        add(j, CALLBACK_LOCK_TOGGLED, 0, 0);
        post(j);
    } else if (known && configName && strstr(configName, "Factory_Reset")) {
        config_done(reset_configs(deviceId, ""));
    } else {
        config_done(known);
    }
}

/* Sends the saved voice prompt language to the device. */
API void CCALL IConfigVPupdate(const char *deviceId)
{
    struct job *j = job(STEP_MS);
    char *raw = id_key(deviceId);
    int known = has_device("deviceId", raw);
    free(raw);
    j->generic = strdup(known ? "{\"EventType\":\"Notification\",\"EventSubType\":\"Voice_Prompt_Change_Success\",\"EventMsg\":\"\",\"Payload\":\"\"}"
                              : "{\"EventType\":\"Notification\",\"EventSubType\":\"Voice_Prompt_Change_Failed\",\"EventMsg\":\"\",\"Payload\":\"\"}");
    post(j);
}

/* The devices marked for a forced update, schedule 1 and the postpone attempt now offered (1 + the
 * postpones so far; 4, after the third, makes the UI update at once); none, schedule 0 and 0
 * when no device is marked. */
API void *CCALL IUpdatesForDevices(char *deviceIds, int *postponeAttempts, int *scheduleId)
{
    char ids[4096];
    int n;
    LOCK();
    load(0);
    if (!(n = forced_ids(ids, sizeof ids)))
        postponed = 0;
    if (postponeAttempts)
        *postponeAttempts = n ? postponed + 1 : 0;
    UNLOCK();
    fill(deviceIds, ids);
    if (scheduleId)
        *scheduleId = n ? 1 : 0;
    return NULL;
}

/* Counts a postpone of the forced update. */
API void CCALL IWaitforPostponeUpdates(const char *deviceId, const char *deviceNames, int attempt)
{
    char msg[1200];
    LOCK();
    postponed++;
    UNLOCK();
    snprintf(msg, sizeof msg, "WebToolAgent stand-in: update postponed for %s (%s), attempt %d",
             deviceNames ? deviceNames : "", deviceId ? deviceId : "", attempt);
    log_line("INFO", msg);
}

/* No forced update is pending here; the discard is only logged. */
API void CCALL IDiscardForceUpdate(void) { log_line("INFO", "WebToolAgent stand-in: forced update discarded"); }

/* The Continue of the update's prompt (1): the update goes on. */
API void CCALL IGetDeviceUpdateStatus(int msg) { answered = msg == 1; }

/* Update from file is offered. */
API unsigned char CCALL IGetUpdateFromFile(void) { return 1; }

/* The caller of IGetNewAgentVersion gives a StringBuilder of the default capacity (16). */
API void CCALL IGetNewAgentVersion(char *version)
{
    if (version)
        snprintf(version, 16, "%s", setting("WEBTOOLAGENT_NEW_VERSION"));
}

API void CCALL IGetNewAgentExe(char *path) { fill(path, setting("WEBTOOLAGENT_NEW_EXE")); }

API void CCALL ICfgMgrGetAgentReleaseNotesPath(char *path) { fill(path, setting("WEBTOOLAGENT_RELEASE_NOTES")); }

/* The softphone to redial from: the default softphone of the softphone settings. */
API void CCALL IExposeRedialDatatoUI(char *spName)
{
    const char *v, *f;
    char *name = NULL;
    LOCK();
    load(0);
    if ((v = member(cc, "CCConfigs")) && (f = find(v, "FeatureName", "\"Default_Softphone_HSUP\"")) && (v = member(f, "FeatureValue")))
        name = unquote(v);
    UNLOCK();
    fill(spName, name ? name : "");
    free(name);
}

API void CCALL IExportSupportEmail(char *mail) { fill(mail, ""); }

static void send_dir(char *path, size_t size)
{
    log_dir(path, size);
    strncat(path, SEP "SendLogs", size - strlen(path) - 1);
    MKDIR(path);
}

static void put(FILE *f, unsigned long v, int bytes)
{
    while (bytes--) {
        fputc((int)(v & 0xff), f);
        v >>= 8;
    }
}

/* A zip file header, local or central, for one stored (uncompressed) entry at offset 0. */
static void zip_header(FILE *f, int central, unsigned long crc, unsigned long n, const char *name)
{
    unsigned long len = (unsigned long)strlen(name);
    put(f, central ? 0x02014b50 : 0x04034b50, 4);
    if (central)
        put(f, 20, 2);                      /* made by */
    put(f, 20, 2), put(f, 0, 2), put(f, 0, 2); /* version needed, flags, stored */
    put(f, 0, 2), put(f, 0x21, 2);          /* 1980-01-01 00:00 */
    put(f, crc, 4), put(f, n, 4), put(f, n, 4), put(f, len, 2), put(f, 0, 2);
    if (central)                            /* comment, disk, attributes, offset */
        put(f, 0, 2), put(f, 0, 2), put(f, 0, 2), put(f, 0, 4), put(f, 0, 4);
    fwrite(name, 1, len, f);
}

/* The log packed into SendLogs/HeadSetupProLogs.zip; its path goes to str. */
API void CCALL IExportAttachment(char *str)
{
    const char *name = "HeadSetupPro.log";
    char log[1024], zip[1024], *data;
    unsigned long crc = 0xffffffff, n, i, k, len = (unsigned long)strlen(name);
    FILE *f;
    log_dir(log, sizeof log);
    strncat(log, SEP "HeadSetupPro.log", sizeof log - strlen(log) - 1);
    send_dir(zip, sizeof zip);
    strncat(zip, SEP "HeadSetupProLogs.zip", sizeof zip - strlen(zip) - 1);
    if (!(data = read_file(log)))
        data = strdup("");
    n = (unsigned long)strlen(data);
    for (i = 0; i < n; i++)
        for (crc ^= (unsigned char)data[i], k = 0; k < 8; k++)
            crc = (crc >> 1) ^ (0xEDB88320UL & (0UL - (crc & 1)));
    crc = ~crc & 0xffffffff;
    if ((f = fopen(zip, "wb"))) {
        zip_header(f, 0, crc, n, name);
        fwrite(data, 1, n, f);
        zip_header(f, 1, crc, n, name);
        put(f, 0x06054b50, 4), put(f, 0, 2), put(f, 0, 2), put(f, 1, 2), put(f, 1, 2); /* end record */
        put(f, 46 + len, 4), put(f, 30 + len + n, 4), put(f, 0, 2);
        fclose(f);
        fill(str, zip);
    }
    free(data);
}

API void CCALL IDeleteSendLogFolder(void)
{
    char dir[1024], zip[1024];
    send_dir(dir, sizeof dir);
    snprintf(zip, sizeof zip, "%s" SEP "HeadSetupProLogs.zip", dir);
    remove(zip);
    RMDIR(dir);
}

/* Stops the running update and answers that the agent has shut down. */
API void CCALL IOnExitAgentAsync(void)
{
    struct job *j = job(0);
    generation++;
    LOCK();
    running = 0;
    UNLOCK();
    add(j, CALLBACK_SHUTDOWN_DONE, 0, 0);
    post(j);
}

/* The UI lets go of the agent: no more events. */
API void CCALL IServiceIntfReleaseInstance(void)
{
    ui_cb = NULL;
    generic_cb = NULL;
}
