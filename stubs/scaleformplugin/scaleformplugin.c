// Stand-in for the native Scaleform plugin (ScaleformAPI.cs): accepts every movie call, hands out the messages queued by scaleformQueueMessage, prints every scaleformInvoke.
#define _GNU_SOURCE
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct Msg { struct Msg *next; char *cmd, *args; } Msg;
typedef struct { uint32_t id; Msg *head, *tail; } Movie;

#define MAX_MOVIES 1024
static Movie movies[MAX_MOVIES];
static char *lastInvoke;
static char *taken, *pending;
static size_t pendingLen;

// movieID 0 means the newest live movie.
static Movie *find(uint32_t id)
{
	Movie *m = NULL;
	for (int i = 0; i < MAX_MOVIES; i++)
		if (movies[i].id && (id ? movies[i].id == id : (!m || movies[i].id > m->id)))
			m = &movies[i];
	return m;
}

int scaleformInitialise(void) { return 1; }
void scaleformShutdown(void) {}
int scaleformMouseMove(float x, float y) { return 0; }
int scaleformMouseDown(float x, float y, int button) { return 0; }
int scaleformMouseUp(float x, float y, int button) { return 0; }
void scaleformMovieAdvanceAndRender(uint32_t movieID, float deltaTime) {}
void scaleformSetViewport(uint32_t movieID, int bw, int bh, int x, int y, int w, int h, int32_t orientation) {}
void scaleformUnloadMovie(uint32_t movieID) {}
void scaleformSetScaleMode(uint32_t movieID, int scaleMode) {}

int scaleformCreateMovie(uint32_t movieID)
{
	if (!movieID || find(movieID))
		return 0;
	for (int i = 0; i < MAX_MOVIES; i++)
		if (!movies[i].id)
		{
			movies[i].id = movieID;
			return 1;
		}
	return 0;
}

void scaleformDestroyMovie(uint32_t movieID)
{
	Movie *m = movieID ? find(movieID) : NULL;
	if (!m)
		return;
	while (m->head)
	{
		Msg *n = m->head->next;
		free(m->head->cmd);
		free(m->head->args);
		free(m->head);
		m->head = n;
	}
	memset(m, 0, sizeof *m);
}

int scaleformLoadMovie(uint32_t movieID, const char *swfName)
{
	FILE *f = fopen(swfName, "rb");
	if (f)
		fclose(f);
	printf("[scaleform] movie %u loads %s%s\n", movieID, swfName, f ? "" : " (missing)");
	fflush(stdout);
	return f && movieID && find(movieID);
}

int scaleformLoadMovieFromBuffer(uint32_t movieID, const char *filename, const void *buffer, int len)
{
	return buffer && len > 0 && movieID && find(movieID);
}

// The plugin's value, as ScaleformAPI.ScaleformValue passes it: a type (0 string, 1 int, 2 float) and the value.
typedef struct { int32_t type; const char *s; union { int32_t i; float f; }; } Value;

int scaleformInvoke(uint32_t movieID, const char *route, Value *result, const Value *args, int32_t argc)
{
	char *buf = NULL;
	size_t len = 0;
	FILE *f = open_memstream(&buf, &len);
	fprintf(f, "%s(", route);
	for (int i = 0; i < argc; i++)
	{
		if (i)
			fputs(", ", f);
		if (args[i].type == 0)
			fprintf(f, "\"%s\"", args[i].s ? args[i].s : "");
		else if (args[i].type == 1)
			fprintf(f, "%d", args[i].i);
		else
			fprintf(f, "%g", args[i].f);
	}
	fputc(')', f);
	fclose(f);
	free(lastInvoke);
	lastInvoke = buf;
	pending = realloc(pending, pendingLen + len + 2);
	memcpy(pending + pendingLen, buf, len);
	pendingLen += len + 1;
	pending[pendingLen - 1] = '\n';
	pending[pendingLen] = 0;
	printf("[scaleform] %s\n", lastInvoke);
	fflush(stdout);
	return 1;
}

int scaleformPeekMessage(uint32_t movieID, int messageLen, char *message, int *commandLen, int *argsLen)
{
	Movie *m = movieID ? find(movieID) : NULL;
	if (!m || !m->head || messageLen < 1)
		return 0;
	Msg *g = m->head;
	int cl = (int)strlen(g->cmd), al = (int)strlen(g->args);
	if (cl > messageLen - 1)
		cl = messageLen - 1;
	if (al > messageLen - 1 - cl)
		al = messageLen - 1 - cl;
	memcpy(message, g->cmd, cl);
	memcpy(message + cl, g->args, al);
	message[cl + al] = 0;
	*commandLen = cl;
	*argsLen = al;
	if (!(m->head = g->next))
		m->tail = NULL;
	free(g->cmd);
	free(g->args);
	free(g);
	return 1;
}

// Extra export for the host: queues a message as the Flash movie sends it when the player taps it.
int scaleformQueueMessage(uint32_t movieID, const char *command, const char *args)
{
	Movie *m = find(movieID);
	if (!m || !command)
		return 0;
	Msg *g = calloc(1, sizeof *g);
	g->cmd = strdup(command);
	g->args = strdup(args ? args : "");
	if (m->tail)
		m->tail->next = g;
	else
		m->head = g;
	m->tail = g;
	return 1;
}

// Extra export for tests: the last invoke as printed, "route(args)".
const char *scaleformLastInvoke(void) { return lastInvoke ? lastInvoke : ""; }

// Extra export for tests: the invokes since the last take, one per line; valid until the next take.
const char *scaleformTakeInvokes(void)
{
	free(taken);
	taken = pending ? pending : strdup("");
	pending = NULL;
	pendingLen = 0;
	return taken;
}
