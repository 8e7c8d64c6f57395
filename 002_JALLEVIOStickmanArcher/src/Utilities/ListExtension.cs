namespace Utilities
{
    using System.Collections.Generic;

    /// <summary>
    /// List extension class
    /// </summary>
    public static class ListExtension {


        /// <summary>
        /// Checks to see if is null or is empty
        /// </summary>
        public static bool IsNullOrEmpty<T>(this List<T> origin) {
            if(origin == null) {
                return true;
            }
            if(origin.Count == 0) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes duplicates from a List using a HashSet
        /// </summary>
        public static List<T> RemoveDuplicatesSet<T>(this List<T> origin) {
            // Builds a new list and leaves the source unchanged. The first occurrence of each
            // value is kept, in its original order, using default equality. A null source throws.
            var returnList = new List<T>();
            var ExcludeList = new HashSet<T>();

            for(int i = 0; i < origin.Count; i++) {
                if(!ExcludeList.Contains(origin[i])) {
                    returnList.Add(origin[i]);
                    ExcludeList.Add(origin[i]);
                }
            }
            return returnList;
        }

    }

}
