/* Stand-in for Kernel32.dll's GetTempFileName, which Util.GetTempPathName calls and Mono on Linux
   lacks. Utils.dll.config maps Kernel32.dll to this library. Given a folder, a prefix and 0, it
   creates a new empty file with a unique name in that folder (up to three characters of the
   prefix, then a unique part), writes its path into the buffer and returns non-zero; 0 on failure. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

int GetTempFileName(const char *pathName, const char *prefixString, unsigned int unique, char *tempFileName)
{
	char path[260];
	size_t len = strlen(pathName);
	int fd;

	(void)unique;
	if (snprintf(path, sizeof path, "%s%s%.3sXXXXXX", pathName,
			len > 0 && pathName[len - 1] == '/' ? "" : "/", prefixString) >= (int)sizeof path)
		return 0;
	fd = mkstemp(path);
	if (fd < 0)
		return 0;
	close(fd);
	strcpy(tempFileName, path);
	return 1;
}
