/* Stand-in for the Windows DLLs the program calls by P/Invoke (advapi32, shlwapi, kernel32,
 * shell32, user32), with only the functions it declares. Registry and Recycle Bin calls are
 * handed, through the Mono embedding API, to the managed WinStubs.WinApi class, so they act on
 * the same registry that Microsoft.Win32.Registry reads in the calling process. Built as
 * libwinapi.so; scripts/stubs.sh links each DLL name to it. */
#include <stdint.h>
#include <string.h>
#include <mono/metadata/assembly.h>
#include <mono/metadata/object.h>
#include <mono/metadata/appdomain.h>

typedef uint16_t wchar;

static MonoClass *winapi_class(void)
{
	static MonoClass *klass;
	if (!klass) {
		MonoImageOpenStatus status;
		MonoImage *image = mono_image_loaded("WinStubs");
		if (!image)
			image = mono_assembly_get_image(mono_assembly_load_with_partial_name("WinStubs", &status));
		klass = mono_class_from_name(image, "WinStubs", "WinApi");
	}
	return klass;
}

static MonoObject *call(const char *method, int argc, void **args)
{
	MonoObject *exc = NULL;
	MonoMethod *m = mono_class_get_method_from_name(winapi_class(), method, argc);
	MonoObject *result = mono_runtime_invoke(m, NULL, args, &exc);
	return exc ? NULL : result;
}

static int64_t call_long(const char *method, int argc, void **args)
{
	MonoObject *r = call(method, argc, args);
	return r ? *(int64_t *)mono_object_unbox(r) : 0;
}

static int call_int(const char *method, int argc, void **args, int failure)
{
	MonoObject *r = call(method, argc, args);
	return r ? *(int32_t *)mono_object_unbox(r) : failure;
}

static MonoString *str16(const wchar *s)
{
	return s ? mono_string_from_utf16((mono_unichar2 *)s) : NULL;
}

static MonoString *str8(const char *s)
{
	return s ? mono_string_new(mono_domain_get(), s) : NULL;
}

/* advapi32: registry. Handles are the predefined roots or ids of keys opened by WinApi. */
int32_t RegOpenKeyEx(uintptr_t hKey, const char *lpSubKey, uint32_t ulOptions, int32_t samDesired, uintptr_t *phkResult)
{
	int64_t h = hKey;
	void *args[] = { &h, str8(lpSubKey) };
	*phkResult = (uintptr_t)call_long("OpenKey", 2, args);
	return *phkResult ? 0 : 2;
}

int32_t RegCloseKey(uintptr_t hKey)
{
	int64_t h = hKey;
	void *args[] = { &h };
	call("CloseKey", 1, args);
	return 0;
}

int32_t RegCreateKey(uintptr_t hKey, const wchar *lpSubKey, uintptr_t *phkResult)
{
	int64_t h = hKey;
	void *args[] = { &h, str16(lpSubKey) };
	*phkResult = (uintptr_t)call_long("CreateKey", 2, args);
	return *phkResult ? 0 : 6;
}

/* REG_SZ data is read to its NUL: the byte count the caller passes is a character count here. */
int32_t RegSetValueEx(uintptr_t hKey, const wchar *lpValueName, void *reserved, int32_t type, const wchar *data, int32_t cbData)
{
	int64_t h = hKey;
	void *args[] = { &h, str16(lpValueName), str16(data) };
	return call_int("SetString", 3, args, 6);
}

int32_t RegDeleteValue(uintptr_t hKey, const wchar *lpValueName)
{
	int64_t h = hKey;
	void *args[] = { &h, str16(lpValueName) };
	return call_int("DeleteValue", 2, args, 6);
}

/* shlwapi: an empty subkey deletes the opened key itself, with its whole subtree. */
int32_t SHDeleteKey(uintptr_t hKey, const wchar *pszSubKey)
{
	int64_t h = hKey;
	void *args[] = { &h, str16(pszSubKey) };
	return call_int("DeleteKey", 2, args, 2);
}

/* advapi32: privileges. There are none to enable here, so each call succeeds. */
int32_t OpenProcessToken(void *process, int32_t access, uintptr_t *token)
{
	*token = 1;
	return 1;
}

int32_t LookupPrivilegeValue(const wchar *system, const wchar *name, int64_t *luid)
{
	*luid = 0;
	return 1;
}

int32_t AdjustTokenPrivileges(uintptr_t token, int32_t disableAll, void *newState, int32_t length, void *previous, void *returnLength)
{
	return 1;
}

/* kernel32 */
uint32_t SearchPath(const wchar *lpPath, const wchar *lpFileName, const wchar *lpExtension, uint32_t nBufferLength, wchar *lpBuffer, void *lpFilePart)
{
	void *args[] = { str16(lpPath), str16(lpFileName), str16(lpExtension) };
	MonoString *found = (MonoString *)call("SearchPath", 3, args);
	uint32_t n;
	if (!found)
		return 0;
	n = mono_string_length(found);
	if (n + 1 > nBufferLength)
		return n + 1;
	memcpy(lpBuffer, mono_string_chars(found), n * sizeof(wchar));
	lpBuffer[n] = 0;
	return n;
}

/* There are no short names here: the short path is the long one in this system's own form,
 * with '/' for each backslash, which a command line passes on unchanged. */
int32_t GetShortPathNameA(const char *lpszLongPath, char *lpszShortPath, int32_t cchBuffer)
{
	int32_t i, n = strlen(lpszLongPath);
	if (n + 1 > cchBuffer)
		return n + 1;
	for (i = 0; i <= n; i++)
		lpszShortPath[i] = lpszLongPath[i] == '\\' ? '/' : lpszLongPath[i];
	return n;
}

/* MOVEFILE_DELAY_UNTIL_REBOOT: there is no reboot here, so nothing is scheduled. */
int32_t MoveFileEx(const void *lpExistingFileName, const void *lpNewFileName, int32_t dwFlags)
{
	return 1;
}

/* shell32 */
int32_t SHEmptyRecycleBin(void *hwnd, const void *pszRootPath, int32_t dwFlags)
{
	return call_int("EmptyRecycleBin", 0, NULL, 1);
}

void *ExtractIconA(int32_t hInst, const char *lpszExeFileName, int32_t nIconIndex)
{
	return NULL;
}

/* user32 */
int32_t GetForegroundWindow(void)
{
	return 0;
}

int32_t DestroyIcon(void *hIcon)
{
	return 1;
}
