/*
 * Stand-in for aygshell.dll, the Windows Mobile shell library that is part of
 * the device and can't be had off it. easySafe imports only SHFullScreen (full
 * screen, SIP button); on the desktop there is nothing to hide or show, so the
 * call does nothing and reports success (TRUE), as the device does.
 * Built by easySafe.csproj with gcc into the output as libaygshell.so, where
 * Mono finds it for the name aygshell.dll.
 */
int SHFullScreen(void *hwndRequester, unsigned int dwState)
{
    (void)hwndRequester;
    (void)dwState;
    return 1;
}
