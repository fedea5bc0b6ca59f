/*
 * Stand-in for the EL12 bootloader, the device at the other end of the serial link; it is not
 * the real firmware. socat runs it on a pseudo-terminal with stdin and stdout as the line:
 *   el12 OUT MEMBYTES [-s]
 * On "<" it answers '#'. Each 260-byte frame (flag, 0, page, 256 data bytes, '@') is checked:
 * the '@' at the end, the page number in order and the page inside MEMBYTES. A good frame has
 * its data appended to OUT and is answered '#', or '>' after the last frame, which ends the run;
 * a bad one is answered '!'. With -s it never answers, for the time-out path.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

static int czytaj(unsigned char *b, int n)
{
    int r, got = 0;
    while (got < n)
    {
        r = read(0, b + got, n - got);
        if (r <= 0)
            return 0;
        got += r;
    }
    return 1;
}

static void odpowiedz(char c, int cichy)
{
    if (!cichy)
        write(1, &c, 1);
}

int main(int argc, char **argv)
{
    unsigned char ramka[260];
    long pamiec;
    int cichy, strona = 0;
    FILE *out;

    if (argc < 3)
    {
        fprintf(stderr, "usage: el12 OUT MEMBYTES [-s]\n");
        return 2;
    }
    out = fopen(argv[1], "wb");
    pamiec = atol(argv[2]);
    cichy = argc > 3 && strcmp(argv[3], "-s") == 0;
    if (out == NULL)
        return 1;

    for (;;)
    {
        /* waits for "<", the start of a run */
        if (!czytaj(ramka, 1))
            break;
        if (ramka[0] != '<')
            continue;
        strona = 0;
        odpowiedz('#', cichy);
        for (;;)
        {
            if (!czytaj(ramka, 260))
                goto koniec;
            if (ramka[259] != '@' || ramka[2] != (strona & 255) || (long)(strona + 1) * 256 > pamiec)
            {
                odpowiedz('!', cichy);
                break;
            }
            fwrite(ramka + 3, 1, 256, out);
            fflush(out);
            strona++;
            if (ramka[0] == 1)
            {
                odpowiedz('>', cichy);
                break;
            }
            odpowiedz('#', cichy);
        }
    }
koniec:
    fclose(out);
    return 0;
}
