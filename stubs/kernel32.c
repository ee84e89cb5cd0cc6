/*
 * Stand-in for the Windows kernel32.dll event calls that ProtocolHost and FtdiPort make
 * (CreateEvent, SetEvent, WaitForSingleObject), written with pthreads for Mono on Linux.
 * App.exe.config maps kernel32.dll to this library (libkernel32stub.so).
 */
#include <errno.h>
#include <pthread.h>
#include <stdlib.h>
#include <time.h>

#define WAIT_OBJECT_0 0L
#define WAIT_TIMEOUT 0x102L

typedef struct {
    pthread_mutex_t lock;
    pthread_cond_t changed;
    int manual_reset;
    int signalled;
} event_t;

void *CreateEvent(void *attributes, int manual_reset, int initial_state, const char *name)
{
    event_t *event = calloc(1, sizeof(event_t));
    (void)attributes;
    (void)name;
    pthread_mutex_init(&event->lock, NULL);
    pthread_condattr_t attr;
    pthread_condattr_init(&attr);
    pthread_condattr_setclock(&attr, CLOCK_MONOTONIC);
    pthread_cond_init(&event->changed, &attr);
    pthread_condattr_destroy(&attr);
    event->manual_reset = manual_reset;
    event->signalled = initial_state;
    return event;
}

void SetEvent(void *handle)
{
    event_t *event = handle;
    if (event == NULL)
        return;
    pthread_mutex_lock(&event->lock);
    event->signalled = 1;
    if (event->manual_reset)
        pthread_cond_broadcast(&event->changed);
    else
        pthread_cond_signal(&event->changed);
    pthread_mutex_unlock(&event->lock);
}

/* A negative timeout (INFINITE) waits for ever; an auto-reset event is cleared by the wait it
 * releases. */
long WaitForSingleObject(void *handle, int milliseconds)
{
    event_t *event = handle;
    struct timespec deadline;
    long result = WAIT_OBJECT_0;
    if (event == NULL)
        return WAIT_TIMEOUT;
    clock_gettime(CLOCK_MONOTONIC, &deadline);
    if (milliseconds >= 0) {
        deadline.tv_sec += milliseconds / 1000;
        deadline.tv_nsec += (long)(milliseconds % 1000) * 1000000L;
        if (deadline.tv_nsec >= 1000000000L) {
            deadline.tv_sec++;
            deadline.tv_nsec -= 1000000000L;
        }
    }
    pthread_mutex_lock(&event->lock);
    while (!event->signalled) {
        if (milliseconds < 0) {
            pthread_cond_wait(&event->changed, &event->lock);
        } else if (pthread_cond_timedwait(&event->changed, &event->lock, &deadline) == ETIMEDOUT) {
            result = event->signalled ? WAIT_OBJECT_0 : WAIT_TIMEOUT;
            break;
        }
    }
    if (result == WAIT_OBJECT_0 && !event->manual_reset)
        event->signalled = 0;
    pthread_mutex_unlock(&event->lock);
    return result;
}
