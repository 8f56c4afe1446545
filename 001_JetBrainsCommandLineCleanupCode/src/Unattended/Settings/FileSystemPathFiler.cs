/*
 * Decides whether a file path falls within a set of path wildcards, and serves both the include
 * and the exclude scope. A filter holds an optional wildcard array, a root directory and a default
 * answer. Has strips the root from the path and reports whether any wildcard matches. When no
 * wildcards were given, it returns the default instead.
 */
using JetBrains.Annotations;
using JetBrains.Util;

namespace JetBrains.CommandLine.CleanupCode.Unattended.Settings
{
    public class FileSystemPathFiler
    {
        [CanBeNull] private readonly PathWildcard[] myWildcards;
        private readonly FileSystemPath myRoot;
        private readonly bool myHasByDefault;

        public FileSystemPathFiler([CanBeNull] PathWildcard[] pathWildcards, [NotNull] FileSystemPath root, bool hasByDefault)
        {
            myWildcards = pathWildcards;
            myRoot = root;
            myHasByDefault = hasByDefault;
        }

        public bool Has([NotNull] FileSystemPath fileSystemPath)
        {
            // A null array means no option was given, so the default answers. An empty array would
            // instead answer false, since the loop finds no match.
            if (myWildcards == null)
                return myHasByDefault;

            // Example: root C:\src and path C:\src\Lib\A.cs leave Lib\A.cs. That path, written
            // with the current platform's separators, is tested against each wildcard.
            FileSystemPath target = fileSystemPath.RemovePrefix(myRoot);
            string targetString = target.PathWithCurrentPlatformSeparators();
            
            // The first matching wildcard ends the search; order does not change the result.
            foreach (PathWildcard wildcard in myWildcards)
            {
                if (wildcard.Matches(targetString))
                    return true;
            }

            return false;
        }
    }
}
