/* Stands in for the Windows API entry points (user32.dll, gdi32.dll, shcore.dll) that
   Utils/DpiHelper, Utils/LayoutManager and Program call: a 96-DPI screen on which the
   DPI-awareness calls succeed. Built by gcc into libwinapi.so, mapped in the program's config
   off Windows (src/ZennoZa.csproj). */

#define LOGPIXELSX 88
#define LOGPIXELSY 90

void *GetDC(void *hwnd) { return (void *)1; }

int ReleaseDC(void *hwnd, void *hdc) { return 1; }

int GetDeviceCaps(void *hdc, int index) { return index == LOGPIXELSX || index == LOGPIXELSY ? 96 : 0; }

int SetProcessDPIAware(void) { return 1; }

int SetProcessDpiAwareness(int value) { return 0; /* S_OK */ }
