/*
 * Stand-in for the entries of Windows' advapi32 that LSAController calls, so that
 * it runs on Linux under Mono. Accounts are this machine's (getpwnam), each with a SID built from
 * its uid; the rights granted are kept per SID in memory for the life of the process.
 * Built as libadvapi32.so. Mono takes a call's last error (SetLastError = true) from errno.
 */
#include <errno.h>
#include <pwd.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef struct {
    unsigned short Length, MaximumLength; /* bytes of UTF-16 text */
    unsigned short *Buffer;
} LSA_UNICODE_STRING;

#define LARGO_SID 16

typedef struct Derecho {
    unsigned char sid[LARGO_SID];
    LSA_UNICODE_STRING nombre;
    struct Derecho *siguiente;
} Derecho;

#define STATUS_OBJECT_NAME_NOT_FOUND 0xC0000034
#define STATUS_ACCESS_DENIED 0xC0000022

static Derecho *derechos;

/* SID S-1-5-21-<uid>: revision 1, two subauthorities, authority 5 (NT). */
int LookupAccountName(const char *sistema, const char *cuenta, unsigned char *sid, int *cbSid,
                      char *dominio, int *cbDominio, int *uso)
{
    char equipo[256] = "";
    struct passwd *usuario = getpwnam(cuenta);
    if (usuario == NULL) { errno = 1332; return 0; }
    gethostname(equipo, sizeof equipo - 1);
    if (*cbSid < LARGO_SID || *cbDominio < (int)strlen(equipo) + 1) {
        *cbSid = LARGO_SID;
        *cbDominio = strlen(equipo) + 1;
        errno = 122;
        return 0;
    }
    unsigned char cabecera[8] = { 1, 2, 0, 0, 0, 0, 0, 5 };
    unsigned int subautoridades[2] = { 21, usuario->pw_uid };
    memcpy(sid, cabecera, 8);
    memcpy(sid + 8, subautoridades, 8);
    strcpy(dominio, equipo);
    *cbSid = LARGO_SID;
    *cbDominio = strlen(equipo);
    *uso = 1;
    return 1;
}

int IsValidSid(unsigned char *sid) { return sid != NULL && sid[0] == 1 && sid[1] <= 15; }

void FreeSid(void *sid) { free(sid); }

/* As on Windows, only an administrator (here root) may open the policy with these rights. */
unsigned int LsaOpenPolicy(void *sistema, void *atributos, int acceso, void **politica)
{
    *politica = &derechos;
    return geteuid() == 0 ? 0 : STATUS_ACCESS_DENIED;
}

int LsaClose(void *politica) { return 0; }

int LsaNtStatusToWinError(unsigned int estado)
{
    return estado == 0 ? 0 : estado == STATUS_OBJECT_NAME_NOT_FOUND ? 2 : estado == STATUS_ACCESS_DENIED ? 5 : 317;
}

static int Iguales(Derecho *d, unsigned char *sid, LSA_UNICODE_STRING *nombre)
{
    return memcmp(d->sid, sid, LARGO_SID) == 0 && (nombre == NULL ||
        (d->nombre.Length == nombre->Length && memcmp(d->nombre.Buffer, nombre->Buffer, nombre->Length) == 0));
}

/* A right the account already holds is kept once. */
int LsaAddAccountRights(void *politica, unsigned char *sid, LSA_UNICODE_STRING *nombres, int cuantos)
{
    for (int i = 0; i < cuantos; i++) {
        Derecho *d = derechos;
        while (d != NULL && !Iguales(d, sid, &nombres[i])) d = d->siguiente;
        if (d != NULL) continue;
        d = calloc(1, sizeof *d);
        memcpy(d->sid, sid, LARGO_SID);
        d->nombre.Length = d->nombre.MaximumLength = nombres[i].Length;
        d->nombre.Buffer = malloc(nombres[i].Length);
        memcpy(d->nombre.Buffer, nombres[i].Buffer, nombres[i].Length);
        d->siguiente = derechos;
        derechos = d;
    }
    return 0;
}

/* The rights in the order granted, as an array that the caller frees with LsaFreeMemory. */
unsigned int LsaEnumerateAccountRights(void *politica, unsigned char *sid, LSA_UNICODE_STRING **nombres, int *cuantos)
{
    *cuantos = 0;
    for (Derecho *d = derechos; d != NULL; d = d->siguiente) *cuantos += Iguales(d, sid, NULL);
    if (*cuantos == 0) { *nombres = NULL; return STATUS_OBJECT_NAME_NOT_FOUND; }
    *nombres = malloc(*cuantos * sizeof **nombres);
    int i = *cuantos;
    for (Derecho *d = derechos; d != NULL; d = d->siguiente) if (Iguales(d, sid, NULL)) (*nombres)[--i] = d->nombre;
    return 0;
}

int LsaFreeMemory(void *memoria) { free(memoria); return 0; }
