/*
 * Saves and loads byte data as files through coroutines that hand heavy work to background tasks
 * and yield while they wait. Saving wraps the bytes and a version in a DataContainer and
 * serializes it on a JobManager task. SaveBinary then hashes the plain bytes with MD5, runs
 * CryptXOR with cryptKey on a pool thread, and writes a header, the hash and the scrambled bytes.
 * Loading reverses this: LoadBinary reads the header, unscrambles the rest and checks the hash,
 * and DataLoad then deserializes the result. Each coroutine passes on its nested coroutine's
 * yields and CriticalEnumerator while waiting, and finishes with an EndEnumerator carrying the
 * result.
 */
using System;
using System.Collections;
using System.Security.Cryptography;

namespace Zenlavan
{
    public class SaveDataHelper
    {
        /// <summary>
        /// Default size cap for DataLoad: 1024 * 1024 * 4 = 4,194,304 bytes.
        /// </summary>
        private const int defaultLimitFileSize = 1024 * 1024 * 4;
        /// <summary>
        /// Bytes before the payload: the 4-byte HEADER_STR plus the 16-byte MD5 hash, so 4 + 16 =
        /// 20.
        /// </summary>
        private const int HEADER_SIZE = 20;

        [Serializable]
        public class DataContainer
        {
            public string version = string.Empty;
            public byte[] data = null;
            public byte[] exData = null;
        }

        /// <summary>
        /// One MD5 instance is shared by every pool-thread task, so each ComputeHash call is made
        /// under a lock on it.
        /// </summary>
        private static MD5CryptoServiceProvider md5Provider = new MD5CryptoServiceProvider();
        public static readonly byte[] HEADER_STR = { (byte)'D', (byte)'C', 1, 0 };

        public static EnhancedEnumerator DataSave(string filename, string version, uint cryptKey, byte[] data,
            byte[] exData = null)
        {
            return _DataSave(filename, version, cryptKey, data, exData).AsEnhanced();
        }

        private static IEnumerator _DataSave(string filename, string version, uint cryptKey, byte[] data, byte[] exData)
        {
            // With null data the coroutine ends without any EndEnumerator, as it also does when no
            // serialize task could be created.
            if (null == data)
            {
                yield break;
            }

            var savedata = new DataContainer();
            savedata.version = version;
            savedata.data = data;
            savedata.exData = exData;
            var task = Singleton<JobManager>.GetInstance(true).AddCreateTaskSerializeObject(savedata, null);
            if (null == task)
            {
                yield break;
            }
            while (!task.IsCompleted)
            {
                yield return new CriticalEnumerator();
            }

            var binary = task.Bytes;
            var ret = false;

            if (null != binary)
            {
                var coroutine = SaveBinary(filename, cryptKey, binary);
                // Forwards every value SaveBinary yields, then reads its final Current as the bool
                // result; anything other than a bool counts as failure.
                while (coroutine.MoveNext())
                {
                    yield return coroutine.Current;
                }
                var result = coroutine.Current as bool?;
                ret = result.HasValue ? result.Value : false;
            }
            binary = null;
            savedata = null;
            yield return new EndEnumerator(ret);
        }

        /// <summary>
        /// limitSize defaults to 4,194,304 bytes here, while LoadBinary called directly defaults to
        /// 0, which means no cap.
        /// </summary>
        public static EnhancedEnumerator DataLoad(string filename, uint cryptKey, int limitSize = defaultLimitFileSize)
        {
            return _DataLoad(filename, cryptKey, limitSize).AsEnhanced();
        }

        private static IEnumerator _DataLoad(string filename, uint cryptKey, int limitSize)
        {

            var coroutineLoadBinary = LoadBinary(filename, cryptKey, limitSize);
            // Forwards yields as in _DataSave. The last Current must be the byte array, and null
            // or any other type takes the EndEnumerator(null) branch.
            while (coroutineLoadBinary.MoveNext())
            {
                yield return coroutineLoadBinary.Current;
            }
            var binary = coroutineLoadBinary.Current as byte[];
            if (null == binary)
            {

                yield return new EndEnumerator(null);
            }
            else
            {
                var task = Singleton<JobManager>.GetInstance(true).AddCreateTaskDeserializeObject(binary, null);
                if (null == task)
                {
                    yield return new EndEnumerator(null);
                }
                else
                {
                    while (!task.IsCompleted)
                    {
                        yield return new CriticalEnumerator();
                    }
                    // The deserialized object is cast to DataContainer, and an object of any other
                    // type gives null.
                    yield return new EndEnumerator(task.Object as DataContainer);
                }
            }
        }

        public static EnhancedEnumerator SaveBinary(string filename, uint cryptKey, byte[] data)
        {
            return _SaveBinary(filename, cryptKey, data).AsEnhanced();
        }

        private static IEnumerator _SaveBinary(string filename, uint cryptKey, byte[] data)
        {
            byte[] md5 = null;
            var succeeded = false;

            // The using block disposes the handle on every path, after the Exit label has closed
            // it.
            using (var handle = FileManager.CreateFileHandle(filename))
            {
                if (null == handle)
                {
                    goto Exit;
                }

                // A missing file is created and opened for writing here, before any bytes are
                // prepared.
                if (false == handle.Exists)
                {
                    handle.Create();
                    var coroutineOpen = handle.OpenAsync(FileHandle.Access.WriteOnly);
                    while (coroutineOpen.MoveNext())
                    {
                        yield return coroutineOpen.Current;
                    }
                    var resultOpen = coroutineOpen.Current as bool?;
                    if (false == (resultOpen.HasValue ? resultOpen.Value : false))
                    {
                        DebugLog.PrintErrorZenlavan("SaveDataHelper error open: {0}", filename);
                        goto Exit;
                    }
                }

                var task = new TaskManager.Task(t =>
                {
                    // Cloning first makes the scrambling below work on a copy, not on the caller's
                    // array. data and md5 are captured variables, so what this lambda assigns is
                    // what the code after the wait reads.
                    data = data.Clone() as byte[];
                    if (null == data)
                    {
                        return;
                    }
                    lock (md5Provider)
                    {
                        // The hash is taken over the plain bytes before scrambling, and LoadBinary
                        // compares against it after unscrambling.
                        md5 = md5Provider.ComputeHash(data);
                    }
                    PackUtility.CryptXOR(data, 0, data.Length, cryptKey);
                });
                ThreadManager.AddThreadPoolTask(task);
                while (!task.IsCompleted)
                {
                    yield return new CriticalEnumerator();
                }

                if ((null == data) || (null == md5))
                {
                    goto Exit;
                }

                // The layout is HEADER_STR, then the hash, then the scrambled payload; for 100
                // payload bytes, 4 + 16 + 100 = 120 bytes are written at offset 0.
                var writeData = new byte[HEADER_STR.Length + md5.Length + data.Length];
                var index = 0;
                HEADER_STR.CopyTo(writeData, index);
                index += HEADER_STR.Length;
                md5.CopyTo(writeData, index);
                index += md5.Length;
                data.CopyTo(writeData, index);

                {
                    var coroutine = handle.WriteAsync(writeData, 0);
                    while (coroutine.MoveNext())
                    {
                        yield return coroutine.Current;
                    }
                    var result = coroutine.Current as bool?;
                    if (false == (result.HasValue ? result.Value : false))
                    {
                        DebugLog.PrintErrorZenlavan("SaveDataHelper error save: {0}", filename);
                        // Skips EndOfFile and leaves succeeded false.
                        goto Exit;
                    }
                }

                handle.EndOfFile();
                data = null;
                md5 = null;
                succeeded = true;

                // Every failure path jumps here, so the close runs whether or not the write
                // succeeded, but only when the handle is non-null and its file exists.
                Exit:
                if (null != handle && handle.Exists)
                {
                    var coroutineClose = handle.CloseAsync();
                    while (coroutineClose.MoveNext())
                    {
                        yield return coroutineClose.Current;
                    }
                }
            }
            yield return new EndEnumerator(succeeded);
        }

        public static EnhancedEnumerator LoadBinary(string filename, uint cryptKey, int limitSize = 0)
        {
            return _LoadBinary(filename, cryptKey, limitSize).AsEnhanced();
        }

        private static IEnumerator _LoadBinary(string filename, uint cryptKey, int limitSize)
        {
            byte[] data = null;
            // Assumes the hashed format until the header check below finds a byte that differs
            // from HEADER_STR.
            var withMD5 = true;

            // A missing file, an oversized one or any later failure leaves data null, so the final
            // EndEnumerator carries null.
            using (var handle = FileManager.CreateFileHandle(filename))
            {
                if (null == handle || false == handle.Exists)
                {
                }
                else if ((0 < limitSize) && (limitSize < handle.FileSize))
                {
                    // A limitSize of 0 or less disables the cap. With DataLoad's default of
                    // 4,194,304 bytes, a 5,000,000-byte file logs this error and returns null.
                    DebugLog.PrintErrorZenlavan("SaveDataHelper : {0} size over. [ {1} / {2} byte ]", filename, handle.FileSize, limitSize);
                }
                else
                {
                    {
                        var coroutine = handle.OpenAsync(FileHandle.Access.ReadOnly);
                        while (coroutine.MoveNext())
                        {
                            yield return coroutine.Current;
                        }
                        var result = coroutine.Current as bool?;
                        if (false == (result.HasValue ? result.Value : false))
                        {
                            DebugLog.PrintErrorZenlavan("SaveDataHelper can't open : {0}", filename);
                            goto Exit;
                        }
                    }

                    {
                        // Reads exactly HEADER_SIZE bytes: the 4 bytes checked against HEADER_STR,
                        // followed by the stored 16-byte hash.
                        var coroutine = handle.ReadAsyncEx(HEADER_SIZE, false, 0, 0, false, null);
                        while (coroutine.MoveNext())
                        {
                            yield return coroutine.Current;
                        }
                        var result = coroutine.Current as FileHandle.ResultReadAsyncEx;
                        var header = (null != result) ? result.Bytes : null;
                        if (null == header)
                        {
                            goto Exit;
                        }

                        {
                            var i = 0;
                            while (i < HEADER_STR.Length)
                            {
                                if (HEADER_STR[i] != header[i])
                                {
                                    withMD5 = false;
                                    break;
                                }
                                ++i;
                            }
                        }

                        // The remaining FileSize - HEADER_SIZE bytes are the payload, so a
                        // 120-byte file yields a 100-byte buffer. A file whose first four bytes
                        // differ is still read from byte 20 onward, but it skips the hash check.
                        coroutine = handle.ReadAsyncEx(handle.FileSize - HEADER_SIZE, false, 0, 0, false, null);
                        while (coroutine.MoveNext())
                        {
                            yield return coroutine.Current;
                        }
                        result = coroutine.Current as FileHandle.ResultReadAsyncEx;
                        data = (null != result) ? result.Bytes : null;

                        if (null == data)
                        {
                            goto Exit;
                        }

                        byte[] md5 = null;
                        var task = new TaskManager.Task(t =>
                        {
                            // Runs CryptXOR in place over the read buffer, the step SaveBinary
                            // applied after hashing, so the hash below is taken on its output.
                            PackUtility.CryptXOR(data, 0, data.Length, cryptKey);
                            if (false == withMD5)
                            {
                                return;
                            }
                            lock (md5Provider)
                            {
                                md5 = md5Provider.ComputeHash(data);
                            }
                            var i = 0;
                            // Compares all 16 hash bytes with header positions 4 through 19. Any
                            // difference sets data to null, so a payload that does not hash to the
                            // stored value loads as null.
                            while (i < 16)
                            {
                                if (md5[i] != header[i + HEADER_STR.Length])
                                {
                                    data = null;
                                    break;
                                }
                                ++i;
                            }
                        });
                        ThreadManager.AddThreadPoolTask(task);
                        while (!task.IsCompleted)
                        {
                            yield return new CriticalEnumerator();
                        }
                    }
                }

                // Reached from every read path. It closes the handle only when the handle is
                // non-null and the file exists, before the using block disposes it.
                Exit:
                if (null != handle && handle.Exists)
                {
                    var coroutine = handle.CloseAsync();
                    while (coroutine.MoveNext())
                    {
                        yield return coroutine.Current;
                    }
                }
            }
            // Carries the unscrambled payload, or null after any failure above.
            yield return new EndEnumerator(data);
        }
    }
}
