/* Stand-in for wininet.dll's InternetGetConnectedState on Linux: connected when a network
   interface other than loopback is up. */
#include <ifaddrs.h>
#include <net/if.h>
#include <stddef.h>

int InternetGetConnectedState(int *description, int reserved)
{
    struct ifaddrs *list, *it;
    int connected = 0;
    (void)reserved;
    if (description)
        *description = 0;
    if (getifaddrs(&list) != 0)
        return 0;
    for (it = list; it != NULL; it = it->ifa_next)
        if ((it->ifa_flags & IFF_UP) && !(it->ifa_flags & IFF_LOOPBACK) && it->ifa_addr != NULL)
            connected = 1;
    freeifaddrs(list);
    if (connected && description)
        *description = 0x02; /* INTERNET_CONNECTION_LAN */
    return connected;
}
