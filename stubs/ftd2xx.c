/*
 * Stand-in for the FTDI driver FTD2XX.dll together with the field device behind the cable.
 * Only the FT_ functions FtdiPort calls are here. The device's memory is the CSV file named by
 * STUB_DEVICE_CSV, one measurement a line:
 *   time,temperature,humidity,wet,precipitation,additional_temperature,dew_point,stage
 * with time as yyyy-MM-dd HH:mm. Without the variable or the file no device is attached.
 * It answers the frames described in ProtocolHost.CommunicationLoop.cs from that memory and
 * its clock, at the speed of the baud rate set, and takes an upload of the infection-model
 * settings only with the password in STUB_DEVICE_PASSWORD (unset: every upload is refused).
 * Built by Directory.Build.targets as libFTD2XX.so, which Mono finds for FTD2XX.dll.
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

enum { FT_OK = 0, FT_INVALID_HANDLE = 1, FT_DEVICE_NOT_FOUND = 2, FT_IO_ERROR = 4 };
enum { CMD_CONNECT, CMD_DISCONNECT, CMD_REQUEST, CMD_RESPONSE, CMD_MEASURE, CMD_CALIBRATE,
       CMD_CONFIGURE, CMD_CANCEL, CMD_STATUS };
enum { RESPONSE_OK = 0, RESPONSE_FAILURE = 2 };
#define SYNC 0x02
#define TERMINATOR 0x03
#define RECORD_SIZE 15
#define RECORDS_PER_FRAME 16

typedef struct {
    uint32_t minutes;
    int16_t temperature, additional, dew_point;
    uint16_t precipitation;
    uint8_t humidity, wet, stage;
} measurement_t;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
/* Handles are pointer-sized, as the driver's are; these lie above 4 GB. */
static uintptr_t open_handle;
static uintptr_t next_handle = (uintptr_t)1 << 32 | 1;
static unsigned baud_rate = 9600;
static measurement_t *memory;
static size_t memory_count;
static uint8_t settings[4];            /* kept while the library is loaded */
static uint8_t input[1024];
static size_t input_length;
static uint8_t *output;
static size_t output_length, output_capacity, output_read, output_base;
static double output_start;

static double now_seconds(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec + t.tv_nsec / 1e9;
}

static FILE *open_memory_file(void)
{
    const char *path = getenv("STUB_DEVICE_CSV");
    return path == NULL ? NULL : fopen(path, "r");
}

static long days_from_civil(int y, int m, int d)
{
    y -= m <= 2;
    long era = (y >= 0 ? y : y - 399) / 400;
    long yoe = y - era * 400;
    long doy = (153 * (m + (m > 2 ? -3 : 9)) + 2) / 5 + d - 1;
    long doe = yoe * 365 + yoe / 4 - yoe / 100 + doy;
    return era * 146097 + doe - 719468;
}

static int16_t hundredths(double value)
{
    return (int16_t)(value < 0 ? value * 100 - 0.5 : value * 100 + 0.5);
}

static void load_memory(FILE *file)
{
    char line[256];
    size_t capacity = 0;
    free(memory);
    memory = NULL;
    memory_count = 0;
    while (fgets(line, sizeof line, file) != NULL) {
        int year, month, day, hour, minute, wet, stage;
        double temperature, humidity, precipitation, additional, dew_point;
        if (sscanf(line, "%d-%d-%d %d:%d,%lf,%lf,%d,%lf,%lf,%lf,%d", &year, &month, &day, &hour,
                   &minute, &temperature, &humidity, &wet, &precipitation, &additional,
                   &dew_point, &stage) != 12)
            continue;
        if (memory_count == capacity) {
            capacity = capacity ? capacity * 2 : 1024;
            memory = realloc(memory, capacity * sizeof(measurement_t));
        }
        measurement_t *m = &memory[memory_count++];
        m->minutes = (uint32_t)((days_from_civil(year, month, day) - days_from_civil(2000, 1, 1))
                                * 1440 + hour * 60 + minute);
        m->temperature = hundredths(temperature);
        m->humidity = (uint8_t)(humidity + 0.5);
        m->wet = wet != 0;
        m->precipitation = (uint16_t)hundredths(precipitation);
        m->additional = hundredths(additional);
        m->dew_point = hundredths(dew_point);
        m->stage = (uint8_t)stage;
    }
}

/* Bytes the device has put on the wire by now, at one start and one stop bit a byte. */
static size_t released(void)
{
    size_t sent = output_base + (size_t)((now_seconds() - output_start) * (baud_rate / 10.0));
    return sent < output_length ? sent : output_length;
}

static void put_bytes(const uint8_t *bytes, size_t count)
{
    if (output_read == output_length)
        output_read = output_length = 0;
    if (released() >= output_length) {
        output_base = output_length;
        output_start = now_seconds();
    }
    if (output_length + count > output_capacity) {
        output_capacity = (output_length + count) * 2;
        output = realloc(output, output_capacity);
    }
    memcpy(output + output_length, bytes, count);
    output_length += count;
}

/* A frame's checksum (sum mod 256) and check mask (XOR) of its bytes before them. */
static void sums(const uint8_t *bytes, size_t count, uint8_t *sum, uint8_t *mask)
{
    *sum = *mask = 0;
    for (size_t i = 0; i < count; i++) {
        *sum += bytes[i];
        *mask ^= bytes[i];
    }
}

static void put_frame(uint8_t command, uint8_t address, const uint8_t *payload, uint8_t length)
{
    uint8_t frame[7 + 255];
    frame[0] = SYNC;
    frame[1] = command;
    frame[2] = address;
    frame[3] = length;
    memcpy(frame + 4, payload, length);
    sums(frame, 4 + length, &frame[4 + length], &frame[5 + length]);
    frame[6 + length] = TERMINATOR;
    put_bytes(frame, 7 + length);
}

static void put_le(uint8_t *to, uint32_t value, int size)
{
    for (int i = 0; i < size; i++)
        to[i] = (uint8_t)(value >> (8 * i));
}

static void answer(uint8_t command, uint8_t address, const uint8_t *payload, uint8_t length)
{
    uint8_t reply[RECORD_SIZE * RECORDS_PER_FRAME];
    switch (command) {
    case CMD_CONNECT:
    case CMD_STATUS:
        put_le(reply, (uint32_t)time(NULL), 4);
        put_le(reply + 4, (uint32_t)memory_count, 4);
        memcpy(reply + 8, settings, 4);
        put_frame(command, address, reply, 12);
        break;
    case CMD_REQUEST:
        for (size_t first = 0; first < memory_count; first += RECORDS_PER_FRAME) {
            size_t count = memory_count - first;
            if (count > RECORDS_PER_FRAME)
                count = RECORDS_PER_FRAME;
            for (size_t i = 0; i < count; i++) {
                const measurement_t *m = &memory[first + i];
                uint8_t *r = reply + i * RECORD_SIZE;
                put_le(r, m->minutes, 4);
                put_le(r + 4, (uint16_t)m->temperature, 2);
                r[6] = m->humidity;
                r[7] = m->wet;
                put_le(r + 8, m->precipitation, 2);
                put_le(r + 10, (uint16_t)m->additional, 2);
                put_le(r + 12, (uint16_t)m->dew_point, 2);
                r[14] = m->stage;
            }
            put_frame(CMD_REQUEST, address, reply, (uint8_t)(count * RECORD_SIZE));
        }
        put_frame(CMD_REQUEST, address, NULL, 0);
        break;
    case CMD_CONFIGURE: {
        const char *password = getenv("STUB_DEVICE_PASSWORD");
        uint8_t code = RESPONSE_FAILURE;
        if (length >= 4 && password != NULL && strlen(password) == (size_t)(length - 4)
            && memcmp(password, payload + 4, length - 4) == 0) {
            memcpy(settings, payload, 4);
            code = RESPONSE_OK;
        }
        put_frame(CMD_RESPONSE, address, &code, 1);
        break;
    }
    case CMD_CANCEL:
        output_length = released();
        break;
    }
}

/* Takes the complete, well-formed frames from the input; anything else is dropped. */
static void take_frames(void)
{
    size_t start = 0;
    while (input_length - start >= 7) {
        uint8_t *f = input + start;
        size_t length = f[3];
        if (f[0] != SYNC) {
            start++;
            continue;
        }
        if (input_length - start < 7 + length)
            break;
        uint8_t sum, mask;
        sums(f, 4 + length, &sum, &mask);
        if (sum == f[4 + length] && mask == f[5 + length] && f[6 + length] == TERMINATOR)
            answer(f[1], f[2], f + 4, (uint8_t)length);
        start += 7 + length;
    }
    memmove(input, input + start, input_length - start);
    input_length -= start;
}

unsigned FT_CreateDeviceInfoList(unsigned *count)
{
    FILE *file = open_memory_file();
    *count = file != NULL;
    if (file != NULL)
        fclose(file);
    return FT_OK;
}

unsigned FT_ListDevices(void *index, void *buffer, unsigned flags)
{
    const char *path = getenv("STUB_DEVICE_CSV");
    FILE *file = open_memory_file();
    (void)flags;
    if (file == NULL || (intptr_t)index != 0) {
        if (file != NULL)
            fclose(file);
        return FT_DEVICE_NOT_FOUND;
    }
    fclose(file);
    const char *name = strrchr(path, '/');
    snprintf(buffer, 16, "%s", name ? name + 1 : path);
    return FT_OK;
}

unsigned FT_Open(int device, uintptr_t *handle)
{
    FILE *file = device == 0 ? open_memory_file() : NULL;
    if (file == NULL)
        return FT_DEVICE_NOT_FOUND;
    pthread_mutex_lock(&lock);
    load_memory(file);
    fclose(file);
    input_length = output_length = output_read = 0;
    open_handle = next_handle++;
    *handle = open_handle;
    pthread_mutex_unlock(&lock);
    return FT_OK;
}

#define CHECK_HANDLE(h)                        \
    pthread_mutex_lock(&lock);                 \
    if ((h) == 0 || (h) != open_handle) {      \
        pthread_mutex_unlock(&lock);           \
        return FT_INVALID_HANDLE;              \
    }

unsigned FT_Close(uintptr_t handle)
{
    CHECK_HANDLE(handle);
    open_handle = 0;
    pthread_mutex_unlock(&lock);
    return FT_OK;
}

unsigned FT_ResetDevice(uintptr_t handle)
{
    CHECK_HANDLE(handle);
    input_length = output_length = output_read = 0;
    pthread_mutex_unlock(&lock);
    return FT_OK;
}

unsigned FT_SetBaudRate(uintptr_t handle, unsigned baud)
{
    CHECK_HANDLE(handle);
    baud_rate = baud;
    pthread_mutex_unlock(&lock);
    return FT_OK;
}

unsigned FT_SetDataCharacteristics(uintptr_t handle, uint8_t bits, uint8_t parity, uint8_t stop)
{
    (void)bits; (void)parity; (void)stop;
    CHECK_HANDLE(handle);
    pthread_mutex_unlock(&lock);
    return FT_OK;
}

unsigned FT_SetFlowControl(uintptr_t handle, uint16_t flow, uint8_t on, uint8_t off)
{
    (void)flow; (void)on; (void)off;
    CHECK_HANDLE(handle);
    pthread_mutex_unlock(&lock);
    return FT_OK;
}

unsigned FT_SetEventNotification(uintptr_t handle, unsigned mask, void *event)
{
    (void)mask; (void)event;
    CHECK_HANDLE(handle);
    pthread_mutex_unlock(&lock);
    return FT_OK;
}

unsigned FT_GetStatus(uintptr_t handle, unsigned *rx, unsigned *tx, unsigned *events)
{
    *rx = 0;
    CHECK_HANDLE(handle);
    *rx = (unsigned)(released() - output_read);
    *tx = 0;
    *events = 0;
    pthread_mutex_unlock(&lock);
    return FT_OK;
}

unsigned FT_Read(uintptr_t handle, uint8_t *buffer, unsigned wanted, unsigned *returned)
{
    *returned = 0;
    CHECK_HANDLE(handle);
    size_t available = released() - output_read;
    if (available > wanted)
        available = wanted;
    memcpy(buffer, output + output_read, available);
    output_read += available;
    *returned = (unsigned)available;
    pthread_mutex_unlock(&lock);
    return FT_OK;
}

unsigned FT_Write(uintptr_t handle, const uint8_t *buffer, unsigned count, unsigned *written)
{
    CHECK_HANDLE(handle);
    if (input_length + count > sizeof input) {
        pthread_mutex_unlock(&lock);
        return FT_IO_ERROR;
    }
    memcpy(input + input_length, buffer, count);
    input_length += count;
    take_frames();
    *written = count;
    pthread_mutex_unlock(&lock);
    return FT_OK;
}
