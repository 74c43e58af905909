//-----------------------------------------------------------------------------
// using
//-----------------------------------------------------------------------------
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Zenlavan
{
    /// <summary>
    /// Class that groups / manages the FileHandle into folders
    /// Acts as a single table
    /// </summary> 
    public static class FileManager
    {
        /// <summary>
        /// Each fragment starts with a slash, so it is appended to a base directory by plain string
        /// concatenation rather than Path.Combine. On the desktop paths, the Library fragment is
        /// followed by the Caches fragment to form the cache folder.
        /// </summary>
        private const string DOCUMENTS_PATH = "/Documents";
        private const string TEMPORARY_PATH = "/tmp";
        private const string LIBRARY_PATH = "/Library";
        private const string CACHES_PATH = "/Caches";

        /// <summary>The data path to the file to be accessed</summary>
        public enum DataPath
        {
            /// <summary>
            /// Only Documents, LibraryCaches and Tmp name directories that Initialize resolves per
            /// platform. StreamingAsset uses Unity's streaming assets folder. The last three
            /// members produce scheme-prefixed strings rather than file system paths.
            /// </summary>
            Documents,          // User data section. Not erased at the end.
            LibraryCaches,      // Cache data section. Possibly erased at the end.
            Tmp,                // Temporary data section. Possibly erased at the end.
            StreamingAsset,     // StreamingAssets data
            Resources,          // Resources data
            ResourcesAsync,     // Resources data (async)
            VirtualScheme,      // virtual:// data
        }
        /// <summary>
        /// Data directory name (Windows / OSX development environment only)
        /// </summary> 
        public static string editorDataPath = "SandBox";
        /// <summary>
        /// Maps a short keyword to a base path. It stays null until GetFileKeywordDic first runs
        /// and then fills it, and its values are captured once at that moment.
        /// </summary>
        private static Dictionary<string, string> _fileKeywordDic;

        #region -initialize / Path acquisition
        // -------------------------------------
        // Initialize
        // -------------------------------------
        private static bool _initialized = false;
        /// <summary>
        /// The static constructor runs Initialize before any member of the class is first used, so
        /// the path properties are filled without callers calling Initialize themselves. A later
        /// explicit call returns early because _initialized is already true.
        /// </summary>
        static FileManager()
        {
            // Initialize
            Initialize();
        }
        /// <summary>
        /// Set only inside Initialize. On a platform other than iOS, Windows, OSX, Android or PS4,
        /// no branch runs and this, like the other two path fields, stays null.
        /// </summary>
        private static string _documentPath;
        /// <summary>
        /// documentPath
        /// </summary>
        public static string DocumentPath { get { return _documentPath; } }
        private static string _temporaryPath;
        /// <summary>
        /// temporaryPath
        /// </summary>
        public static string TemporaryPath { get { return _temporaryPath; } }
        /// <summary>
        /// The "library" path is the cache directory itself. On desktop it ends in
        /// SandBox/Library/Caches; on iOS it is the plugin's cache directory plus the optional iOS
        /// sub-directory.
        /// </summary>
        private static string _libraryPath;
        /// <summary>
        /// libraryPath
        /// </summary>
        public static string LibraryPath { get { return _libraryPath; } }
        /// <summary>
        /// Get each data directory path
        /// </summary> 
        /// <param name="path">Enum for data type</param>
        /// <param name="filename">File name</param>
        public static string GetPathFromDataPath(DataPath path, string filename)
        {
            // The three directory cases and StreamingAsset only pick a base and fall through to
            // the join at the end. The three scheme cases build their string directly and return
            // at once, so they never reach Path.Combine.
            string retPath = null;
            switch (path) {
                case DataPath.Documents:
                    retPath = DocumentPath;
                    break;
                case DataPath.LibraryCaches:
                    retPath = LibraryPath;
                    break;
                case DataPath.Tmp:
                    retPath = TemporaryPath;
                    break;
                case DataPath.StreamingAsset:
                    retPath = Application.streamingAssetsPath;
                    break;
                case DataPath.Resources:
                    retPath = "resources://";
                    if (!string.IsNullOrEmpty(filename)) {
                        retPath += filename.Replace('\\', '/');
                    }
                    return retPath;
                case DataPath.ResourcesAsync:
                    retPath = "resources_async://";
                    if (!string.IsNullOrEmpty(filename)) {
                        retPath += filename.Replace('\\', '/');
                    }
                    return retPath;
                case DataPath.VirtualScheme:
                    retPath = "virtual://";
                    if (!string.IsNullOrEmpty(filename)) {
                        retPath += filename.Replace('\\', '/');
                    }
                    return retPath;
            }
            // An empty filename returns the bare base directory, which is how GetFileKeywordDic
            // and CleanupCaches (with no dir) get directory paths. If the base is null and
            // filename is non-empty, Path.Combine throws ArgumentNullException. A rooted filename
            // makes Path.Combine return the filename alone.
            if (string.IsNullOrEmpty(filename)) {
                return retPath;
            } else {
                return Path.Combine(retPath, filename);
            }
        }
        /// <summary>
        /// Create a file handle.
        /// </summary> 
        /// <param name="dataPath">Enum for data type</param>
        /// <param name="filename">File name</param>
        /// <param name="useWWW">Whether to use WWW</param>
        public static FileHandle CreateHandle(DataPath dataPath, string filename, bool? useWWW = null)
        {
            string path = GetPathFromDataPath(dataPath, filename);
            // Null comes back only when the resolved path is empty, for example when a base
            // directory field was never set and filename is empty.
            if( string.IsNullOrEmpty(path) ) {
                return null;
            }
            bool useWWWValue;
            // A null useWWW means the mode is decided here: only StreamingAsset with
            // GlobalParam.SupportedAndroidStreamingAsset set turns WWW on. An explicit true or
            // false overrides this for every data path.
            if( useWWW == null ) {
                if( dataPath == DataPath.StreamingAsset && GlobalParam.SupportedAndroidStreamingAsset ) {
                    useWWWValue = true;
                } else {
                    useWWWValue = false;
                }
            } else {
                useWWWValue = useWWW.Value;
            }

            if ( useWWWValue && !path.Contains("://")) {
                Uri absUri = new Uri(path);
                path = absUri.AbsoluteUri;
            }
            return new FileHandle(path);
        }
        #endregion

        //  -------------------------------------
        // Tools / Various file operations
        // -------------------------------------
        /// <summary>
        /// Acquire file handle
        /// The acquired handle is managed by FileManager. Avoid deleting manually
        /// To access the file
        /// Acquire a handle and open for access
        /// </summary>
        /// <param name="dataPath">Enum for data type</param>
        /// <param name="filename">File name</param>
        /// <param name="access">access flag</param>
        /// <param name="useWWW">Whether to use WWW</param>
        public static FileHandle OpenFile(DataPath dataPath, string filename, FileHandle.Access access, bool? useWWW = null)
        {
            // Read-only data sections cannot be opened for writing
            if( access != FileHandle.Access.ReadOnly ) {
                // Because && binds tighter than ||, this reads as (StreamingAsset and the Android
                // streaming flag) or any of the three scheme types. StreamingAsset without that
                // flag is therefore not rejected here for write access.
                if( dataPath == DataPath.StreamingAsset && GlobalParam.SupportedAndroidStreamingAsset
                          || dataPath == DataPath.Resources || dataPath == DataPath.ResourcesAsync || dataPath == DataPath.VirtualScheme) {
                    DebugLog.PrintErrorZenlavan("OpenFile Must be a ReadOnly.");
                    return null;
                }
            }
            // A handle is returned even when the file does not exist; in that case it is simply
            // never opened. Only an existing file is opened, with the requested access and the
            // fixed flags false and true.
            FileHandle ret = CreateHandle(dataPath, filename, useWWW);
            if ( ret.Exists ) {
                ret.Open( access, false, true );
            }
            return ret;
        }
        /// <summary>
        /// Open the file in a coroutine
        /// </summary> 
        /// <param name="dataPath">Enum for data type</param>
        /// <param name="filename">File name</param>
        /// <param name="access">access flag</param>
        /// <param name="useWWW">Whether to use WWW</param>
        public static EnhancedEnumerator OpenFileAsync(DataPath dataPath, string filename, FileHandle.Access access, bool? useWWW = null)
        {
            // AsEnhanced wraps the private iterator so callers can run it as a coroutine. The
            // resulting handle arrives as the last yielded value, inside an EndEnumerator.
            return _OpenFileAsync(dataPath, filename, access, useWWW).AsEnhanced();
        }
        private static IEnumerator _OpenFileAsync(DataPath dataPath, string filename, FileHandle.Access access, bool? useWWW)
        {
            // Check OpendFile
            if (access != FileHandle.Access.ReadOnly) {
                // Same precedence as in OpenFile. On rejection the iterator ends with yield break
                // and never yields an EndEnumerator, so no handle reaches the caller.
                if( dataPath == DataPath.StreamingAsset && GlobalParam.SupportedAndroidStreamingAsset
                    || dataPath == DataPath.Resources || dataPath == DataPath.ResourcesAsync || dataPath == DataPath.VirtualScheme) {
                    DebugLog.PrintErrorZenlavan("OpenFileAsync Must be a ReadOnly.");
                    yield break;
                }
            }

            // Get FileHandle
            FileHandle handle = CreateHandle(dataPath, filename, useWWW);
            if ( handle.Exists ) {
                // Each step of the handle's own open coroutine is forwarded, so the outer
                // coroutine lasts exactly as long as the open does. After the loop, Current still
                // holds the inner coroutine's final value.
                EnhancedEnumerator coroutine = handle.OpenAsync(access);
                while( coroutine.MoveNext() ) {
                    yield return coroutine.Current;
                }
                // That final value is treated as a success flag. True passes silently; false, null
                // or any non-bool becomes null through "as bool?" and then false, which logs a
                // warning. The handle is still returned either way.
                if( !((coroutine.Current as bool?) ?? false) ) {
                    DebugLog.PrintWarningZenlavan("Can't open file:{0}", filename);
                }
            }
            // Reached for a missing file as well as for a failed open, so the caller always gets
            // the handle and must check its state.
            yield return new EndEnumerator(handle);
        }
        /// <summary>
        /// Create new file
        /// Avoid deleting the acquired handle manually
        /// To access the file
        /// Acquire a handle and open for access
        /// </summary>
        /// <param name="path">Enum for data type</param>
        /// <param name="filename">File name</param>
        public static FileHandle CreateFile(DataPath path, string filename)
        {
            string filepath = GetPathFromDataPath(path, filename);
            FileHandle ret = null;
            if( string.IsNullOrEmpty(filepath) ) {
                return null;
            }
            // The handle is returned whether Create succeeded or not; a failure only logs
            // LastError. Null is returned only for an empty path.
            ret = new FileHandle(filepath);
            
            // Create the file
            if( ret.Create() ) {
                DebugLog.PrintZenlavan("CreateFile:{0}", filename);
            }
            else {
                DebugLog.PrintWarningZenlavan("CreateFile:{0} ( {1} )", filename,
                    ret.LastError.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Get the caches directory
        /// </summary>
        public static string GetCachesDirName() {
            // Returns the full LibraryPath, the same directory that DataPath.LibraryCaches
            // resolves to.
            return LibraryPath;
        }
        /// <summary>
        /// Do caches cleanup.
        /// </summary> 
        public static void CleanupCaches_LibraryCaches(bool deleteDir = false, string dir = null, string filePattern = null)
        {
            // Thin wrapper that fixes the data path and forwards every other argument to
            // CleanupCaches.
            CleanupCaches(DataPath.LibraryCaches, deleteDir, dir, filePattern);
        }
        /// <summary>
        /// Do caches cleanup.
        /// </summary>
        public static void CleanupCaches_Tmp(bool deleteDir = false, string dir = null, string filePattern = null)
        {
            CleanupCaches(DataPath.Tmp, deleteDir, dir, filePattern);
        }
        /// <summary>
        /// Do caches cleanup.
        /// </summary>
        public static void CleanupCaches(
            DataPath dataPath = DataPath.LibraryCaches, 
            bool deleteDir = false, string dir = null, string filePattern = null)
        {
            // Only the two cache sections may be cleaned, so Documents and the read-only sources
            // are never deleted through this method.
            if(dataPath != DataPath.LibraryCaches && dataPath != DataPath.Tmp) {
                DebugLog.PrintWarningZenlavan("Caches cleanup is , it must be 'LibraryCaches' or 'Tmp'. {0}", dataPath.ToString());
                return;
            }
            // A null or empty dir cleans the section's base directory itself. Otherwise it cleans
            // the subdirectory under it, for example Tmp with "dl" cleans TemporaryPath/dl.
            string path = GetPathFromDataPath(dataPath, dir );
            DebugLog.PrintZenlavan("Caches cleanup:{0}", path);
            DirectoryInfo dirInfo = new DirectoryInfo(path);
            try
            {
                if(dirInfo.Exists)
                {
                    // Which files are listed, and how a null filePattern is handled, is decided by
                    // IOUtility.GetDirectoryFiles.
                    foreach(FileInfo info in IOUtility.GetDirectoryFiles(
                        dirInfo, filePattern, (string[])null )) {
                        DebugLog.PrintZenlavan("Delete File:{0}", info.Name);
                        info.Delete();
                    }
                    // Subdirectories are removed only when deleteDir is set, each one recursively
                    // with Delete(true). The cleaned directory itself is kept.
                    if(deleteDir) {
                        DirectoryInfo[] dirs = dirInfo.GetDirectories();
                        foreach(DirectoryInfo info in dirs) {
                            DebugLog.PrintZenlavan("Delete Directory:{0}", info.Name);
                            info.Delete(true);
                        }
                    }
                }
            }
            catch( Exception ex)
            {
                // The first exception, such as a file still in use, ends the whole cleanup at that
                // point. Items already deleted stay deleted, the rest remain, and nothing is
                // rethrown.
                DebugLog.PrintWarningZenlavan("CleanupCaches:{0}", ex.ToString());
            }
        }
        #region - debug data path
        /// <summary>
        /// Read only by getDebugDataPath. Both this path and the enable flag must be set before
        /// that method changes a path.
        /// </summary>
        private static string _debugDataPath;
        private static bool _enableDebugDataPath = false;
        /// <summary>
        /// debugDataPath setting
        /// </summary>
        /// <param name="path"></param>
        public static void SetDebugDataPath(string path)
        {
            _debugDataPath = path;
        }
        /// <summary>
        /// Decide whether or not to use the Debug data path
        /// </summary>
        /// <param name="val"></param>
        public static void SetEnableDebugDataPath(bool val)
        {
            _enableDebugDataPath = val;
        }
        #endregion

        // ---------------
        // Initialize
        // ---------------
        /// <summary>
        /// Initial setup
        /// </summary>
        public static void Initialize()
        {
            // Makes Initialize run its body once. Changing editorDataPath or GlobalParam values
            // after the first use of the class has no effect on the stored paths.
            if(_initialized){
                return;
            }
            _initialized = true;
            if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // Ensures the iOS sub-directory has a leading separator, so "Cache2" becomes
                // "/Cache2". It is appended to the temporary and library paths but not to
                // Documents. When null or empty, the concatenation adds nothing.
                string ios_dir = GlobalParam.iOSCacheSubDirectory;
                if( !string.IsNullOrEmpty(ios_dir) && ios_dir[0] != '/' && ios_dir[0] != '\\') {
                    ios_dir = "/" + ios_dir;
                }
                _documentPath = getiPhoneDocumentsPath();
                _temporaryPath = getiPhoneTemporaryPath() + ios_dir;
                _libraryPath = getiPhoneLibraryPath() + ios_dir;
            } 
            else if(Application.platform == RuntimePlatform.WindowsPlayer ||
                Application.platform == RuntimePlatform.WindowsEditor)
            {
                // Windows and OSX derive paths from the project folder plus editorDataPath. Unlike
                // Android and PS4, no directories are created here.
                _documentPath = getWindowsDocumentsPath();
                _temporaryPath = getWindowsTemporaryPath();
                _libraryPath = getWindowsLibraryPath();
            } 
            else if(Application.platform == RuntimePlatform.OSXPlayer || 
                Application.platform == RuntimePlatform.OSXEditor)
            {
                _documentPath = getOSXDocumentsPath();
                _temporaryPath = getOSXTemporaryPath();
                _libraryPath = getOSXLibraryPath();
            }
            else if( Application.platform == RuntimePlatform.Android ) {
                // The sandbox directories are created before the paths are stored, so later file
                // operations on Android find them.
                createAndroidSandBoxDirectory();
                _documentPath = getAndroidDocumentsPath();
                _temporaryPath = getAndroidTemporaryPath();
                _libraryPath = getAndroidLibraryPath();
            }
            else if( Application.platform == RuntimePlatform.PS4 ) {
                createPS4SandBoxDirectory();
                _documentPath = getPS4DocumentsPath();
                _temporaryPath = getPS4TemporaryPath();
                _libraryPath = getPS4LibraryPath();
            }
            DebugLog.PrintZenlavan(
                "------------- Path information -----------------\n" +
                " _documentsPath = {0}\n" +
                " _temporaryPath = {1}\n" +
                " _libraryPath : {2}\n",
                _documentPath, _temporaryPath, _libraryPath
            );
        }
        // --------------
        // iOS
        // --------------
        private static string getiPhoneAppPath(string appendPath)
        {
            // Appends to persistentDataPath, treating a null appendPath as empty.
            string path =  Application.persistentDataPath;
            return path + (appendPath ?? string.Empty);
        }
        // ----------------
        // Windows / Editor
        // ----------------
        private static string getWindowsAppPath(string appendPath)
        {
            // GetDirectoryName drops the last segment of dataPath. For example, "C:/Proj/Assets"
            // gives "C:/Proj", and Documents then becomes "C:/Proj/SandBox/Documents".
            string workingDir =  Path.GetDirectoryName(Application.dataPath);
            return string.Format("{0}/{1}{2}", 
                workingDir, editorDataPath, appendPath ?? string.Empty);
        }
        // ----------
        // OSX
        // ----------
        private static string getOSXAppPath(string appendPath)
        {
            string workingDir =  Path.GetDirectoryName(Application.dataPath);
            return string.Format("{0}/{1}{2}", workingDir, editorDataPath, appendPath ?? string.Empty);
        }
        // ------------
        // iOS
        // ------------
        private static string getiPhoneDocumentsPath()
        {
            // On iOS all three bases come from the native plugin. Documents uses the files
            // directory as is, without the "/Documents" suffix that Android and PS4 add.
            return PluginInterface.GetFilesDirPath();
        }
        private static string getiPhoneTemporaryPath()
        {
            return PluginInterface.GetTmpDirPath();
        }
        private static string getiPhoneLibraryPath()
        {
            return PluginInterface.GetCacheDirPath();
        }
        // --
        // Windows / Editor
        // --
        private static string getWindowsDocumentsPath()
        {
            return getWindowsAppPath(DOCUMENTS_PATH);
        }
        private static string getWindowsTemporaryPath()
        {
            return getWindowsAppPath(TEMPORARY_PATH);
        }
        private static string getWindowsLibraryPath()
        {
            // For example, "C:/Proj/SandBox/Library/Caches".
            return getWindowsAppPath(LIBRARY_PATH) + CACHES_PATH;
        }
        // --
        // OSX
        // --
        private static string getOSXDocumentsPath()
        {
            return getOSXAppPath(DOCUMENTS_PATH);
        }
        private static string getOSXTemporaryPath()
        {
            return getOSXAppPath(TEMPORARY_PATH);
        }
        private static string getOSXLibraryPath()
        {
            return getOSXAppPath(LIBRARY_PATH) + CACHES_PATH;
        }
        // --
        // Android
        // --
        private static void createAndroidSandBoxDirectory() {
            // Creates the documents, temporary and library directories plus a "Caches" folder
            // under the library path, skipping empty entries. Directory.CreateDirectory also
            // creates missing parents and does nothing for an existing directory.
            string lb = getAndroidLibraryPath();
            string lbCache = (lb == null) ? null : lb + CACHES_PATH;
            string[] search = new string[] {
                getAndroidDocumentsPath(), getAndroidTemporaryPath(), lb, lbCache
            };
            foreach( string path in search ) {
                if( string.IsNullOrEmpty(path) ) {
                    continue;
                }
                Directory.CreateDirectory(path);
            }
        }
        /// <summary>
        /// Android keeps Documents in a subfolder of the plugin's files directory.
        /// </summary>
        private static string getAndroidDocumentsPath() {
            return PluginInterface.GetFilesDirPath() + DOCUMENTS_PATH;
        }
        private static string getAndroidTemporaryPath() {
            return _getAndroidTemporaryPath(false);
        }
        /// <summary>
        /// False returns the plugin's tmp directory; true returns the cache directory plus "/tmp".
        /// Within this class it is called only with false.
        /// </summary>
        private static string _getAndroidTemporaryPath(bool isPersistentTemporary ) {
            return (isPersistentTemporary) ? (PluginInterface.GetCacheDirPath() + TEMPORARY_PATH) : PluginInterface.GetTmpDirPath();
        }
        private static string getAndroidLibraryPath() {
            // The literal equals LIBRARY_PATH followed by CACHES_PATH.
            return PluginInterface.GetCacheDirPath() + "/Library/Caches";
        }
        // --
        // PS4
        // --
        private static void createPS4SandBoxDirectory() {
            // Same steps as the Android version, using the PS4 path getters.
            string lb = getPS4LibraryPath();
            string lbCache = (lb == null) ? null : lb + CACHES_PATH;
            string[] search = new string[] {
                getPS4DocumentsPath(), getPS4TemporaryPath(), lb, lbCache
            };
            foreach( string path in search ) {
                if( string.IsNullOrEmpty(path) ) {
                    continue;
                }
                Directory.CreateDirectory(path);
            }
        }
        private static string getPS4DocumentsPath() {
            return PluginInterface.GetFilesDirPath() + DOCUMENTS_PATH;
        }
        private static string getPS4TemporaryPath() {
            return _getPS4TemporaryPath(false);
        }
        private static string _getPS4TemporaryPath(bool isPersistentTemporary) {
            return (isPersistentTemporary) ? (PluginInterface.GetCacheDirPath() + TEMPORARY_PATH) : PluginInterface.GetTmpDirPath();
        }
        private static string getPS4LibraryPath() {
            return PluginInterface.GetCacheDirPath() + "/Library/Caches";
        }
        // ---
        // Windows / OSX
        // ---
        private static string getDebugDataPath(string path)
        {
            // The path is returned unchanged unless the flag is on and a debug path is set. Then
            // it is joined, so "/x/SandBox" with "dbg" gives "/x/SandBox/dbg".
            if(!_enableDebugDataPath)
            {
                return path;
            }
            if(string.IsNullOrEmpty(_debugDataPath))
            {
                return path;
            }
            return System.IO.Path.Combine(path, _debugDataPath);
        }
        // --
        // Free space
        // --
        /// <summary>
        /// Get the free storage space of the data path
        /// </summary>
        public static long GetStorageFreeSpace(DataPath dataPath)
        {
            // Only the three writable sections are measured. Any other data path logs a warning
            // and returns -1, which callers can treat as "unknown".
            string path;
            switch(dataPath) {
                case DataPath.Documents:
                    path = DocumentPath;
                    break;
                case DataPath.LibraryCaches:
                    path = LibraryPath;
                    break;
                case DataPath.Tmp:
                    path = TemporaryPath;
                    break;
                default:
                    DebugLog.PrintWarningZenlavan("Invalid DataPath:{0}", dataPath.ToString());
                    return -1;
            }
            return PluginInterface.GetStorageFreeSpace(path);
        }
        /// <summary>
        /// Determine which directory "path" belongs to and return the free capacity of that directory.
        /// </summary> 
        public static long GetStorageFreeSpaceFromPath(string path)
        {
            Uri pathUri = new Uri(path);
            path = pathUri.LocalPath;
            string[] dirs = new string[] {
                DocumentPath,
                LibraryPath,
                TemporaryPath
            };
            foreach(string base_path in dirs) {
                Uri baseUri = new Uri(base_path);
                if(path.StartsWith(baseUri.LocalPath)) {
                    return PluginInterface.GetStorageFreeSpace(base_path);
                }
            }
            return -1;
        }

        // --
        // FileKeyword
        // --
        /// <summary>
        /// Acquire a path corresponding to 'keyword'
        /// </summary>
        public static string GetFileKeyword(string keyword)
        {
            // Unknown keywords return null. Keys are compared with the default case-sensitive
            // string comparer, and a null keyword makes TryGetValue throw ArgumentNullException.
            Dictionary<string, string> dic = GetFileKeywordDic();
            string retStr;
            if(dic.TryGetValue(keyword, out retStr)) {
                return retStr;
            }
            return null;
        }
        /// <summary>
        /// Acquire FileKeywordDictionary
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetFileKeywordDic()
        {
            // Built on first call with a null filename, so each value is a bare base directory.
            // "str" holds Unity's streaming assets path.
            if( _fileKeywordDic == null ) {
                _fileKeywordDic = new Dictionary<string, string>();
                _fileKeywordDic["doc"] = GetPathFromDataPath( DataPath.Documents, null );
                _fileKeywordDic["lib"] = GetPathFromDataPath( DataPath.LibraryCaches, null );
                _fileKeywordDic["tmp"] = GetPathFromDataPath( DataPath.Tmp, null );
                _fileKeywordDic["str"] = GetPathFromDataPath( DataPath.StreamingAsset, null );
            }
            return _fileKeywordDic;
        }

        /// <summary>
        /// Acquire File keyword extended class of WWW
        /// </summary>
        public static WWW CreateWWW(string url)
        {
            // The URL is expanded by IOUtility.ReplaceSettingKeywordURL before construction. The
            // keyword syntax it accepts is defined there.
            return new WWW(IOUtility.ReplaceSettingKeywordURL(url, null));
        }
        /// <summary>
        /// For Debug like resources and virtual
        /// </summary>
        public static WWWResources CreateWWWResources(string url)
        {
            return new WWWResources(IOUtility.ReplaceSettingKeywordURL(url, null));
        }
        /// <summary>
        /// Acquire File keyword extended class of FileHandle
        /// </summary>
        public static FileHandle CreateFileHandle(string filename)
        {
            // Unlike CreateHandle, this applies no data-path resolution, WWW mode choice or file
            // URI conversion; it only expands keywords.
            return new FileHandle(IOUtility.ReplaceSettingKeywordURL(filename, null));
        }
        /// <summary>
        /// Acquire File keyword extended class of WebDownload
        /// </summary>
        public static WebDownload CreateWebDownload(string url, string filename)
        {
            // The URL and the destination filename are expanded independently, with the same null
            // second argument.
            return new WebDownload(
                IOUtility.ReplaceSettingKeywordURL(url, null),
                IOUtility.ReplaceSettingKeywordURL(filename, null));
        }

        /// <summary>
        /// Create directory
        /// </summary>
        public static void CreateDirectory(DataPath path, string dir)
        {
            try
            {
                // Only the three writable sections are accepted; any other data path logs an error
                // and returns without creating anything.
                string parent_dir = null;
                switch(path)
                {
                    case DataPath.Documents:
                        parent_dir = DocumentPath;
                        break;
                    case DataPath.LibraryCaches:
                        parent_dir = LibraryPath;
                        break;
                    case DataPath.Tmp:
                        parent_dir = TemporaryPath;
                        break;
                    default:
                        DebugLog.PrintErrorZenlavan("CreateDirectory DataPathType:{0}", path.ToString());
                        return;
                }
                // Intermediate folders are created as needed, so Documents with "save/slot1"
                // creates both levels. A rooted dir makes Path.Combine ignore the parent. Failures
                // are logged as warnings and not rethrown.
                System.IO.Directory.CreateDirectory(
                    System.IO.Path.Combine(parent_dir, dir));
            }
            catch(System.Exception ex)
            {
                DebugLog.PrintWarningZenlavan("CreateDirectory:{0}", ex.ToString());
            }
        }
    }
}
