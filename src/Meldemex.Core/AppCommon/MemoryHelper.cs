/*
 * Keeps a small pool of released byte arrays and hands them back out when a later request asks for
 * exactly the same length, falling back to fresh allocation with repeated garbage-collection
 * retries on OutOfMemoryException. Every reader and writer of the shared pool list takes one lock
 * object. Releases run on thread-pool threads: each one either adds the zeroed array to the pool
 * or discards it under a size and count policy. Successful allocations queue a sweep that drops
 * pooled arrays older than five minutes, unless they have the configured default size, and then
 * schedules a full collection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Meldemex.Core.Common;

namespace Meldemex.Core.AppCommon
{
    public static class MemoryHelper
    {
        /// <summary>
        /// When the pool is full, a released array of the default size is still kept while fewer
        /// than this many arrays of that size are pooled.
        /// </summary>
        public const int DefaultByteArraySizeToKeepCount = 4;

        internal const string AddingToMemoryPoolLogString =
"Adding to memory pool byte array of size {0}, pointer addr: {1}, info: {2}";

        internal const string AllocateLogString =
    "Allocating byte array of size: {0} ({1}), Current buffer count: {2}, {3}, info: {4}";

        internal const string NotKeepingLogString =
    "Not keeping released byte array of size: {0}, pointerAddr: {1}, Current Buffer count: {2}, {3}, info:{4}";

        internal const string UsingMemoryPoolLogString =
    "Using memory pool for byte array of size: {0}, pointer addr: {1}, info: {2}";

        /// <summary>
        /// Guards only the _clearMemoryInProgress flag, so ClearMemory never contends with pool
        /// operations.
        /// </summary>
        private static readonly object _clearMemorySync = new object();

        /// <summary>
        /// Guards every read and write of MemoryPools. Monitor locks are reentrant, so nested locks
        /// in the release path do not deadlock.
        /// </summary>
        private static readonly object MemoryPoolLockObject = new object();

        /// <summary>
        /// Five minutes. Entries older than this are removed by CheckToClearOldByteArrays unless
        /// their length equals DefaultByteArraySize.
        /// </summary>
        private static readonly TimeSpan StaleTimeSpan = new TimeSpan(0, 5, 0);

        internal static readonly IList<ReusableBitmapBufferItem> MemoryPools =
                            new List<ReusableBitmapBufferItem>();

        private static bool _clearMemoryInProgress;

        private static PerformanceCounter _performanceCounter;

        private const string LogName = "Meldemex.Core.AppCommon.MemoryHelper";
        /// <summary>
        /// Soft cap: below this count every non-duplicate release is kept. At or above it, a
        /// default-size release can still be added, so the list can grow past five.
        /// </summary>
        private const int MaxSavedByteArraysCount = 5;
        /// <summary>
        /// Bytes per megabyte. For example, 52428800 bytes divided by this logs as 50.00 MB.
        /// </summary>
        private const double MB = 1048576.0;

        private const string RemovingToMakeRoomForLogString =
"Removing byte array of size: {0} ({1}) to make room for size: {2}, info:{3}";

        /// <summary>
        /// Arrays of this length get special treatment: they are never evicted to make room, never
        /// removed as stale, and may be pooled beyond the count cap.
        /// </summary>
        public static long DefaultByteArraySize { get; private set; }

        public static bool DoNotCheckForOutOfMemoryExceptions { get; set; }

        public static bool DoNotGargageCollectAfterReleasingOldByteArray { get; set; }

        public static bool DoNotReuseMemoryBuffers = false;

        public static bool IsLoggingDisabled { get; set; }

        /// <summary>
        /// Widens to long and delegates, so both overloads share one pool.
        /// </summary>
        public static byte[] AllocateByteArray(int size, string info)
        {
            return AllocateByteArray((long)size, info);
        }

        public static byte[] AllocateByteArray(long size, string info)
        {
            // With pooling off, allocation is a plain new array with no retry or OOM handling.
            if (DoNotReuseMemoryBuffers)
            {
                return new byte[size];
            }

            byte[] bitmapBuffer = null;

            var attemptCount = 0;
            // Up to 50 attempts. Each OutOfMemoryException schedules a collection and waits 5 ms
            // before retrying; any successful allocation breaks out.
            for (var i = 0; i < 50; i++)
            {
                attemptCount++;
                try
                {
                    lock (MemoryPoolLockObject)
                    {
                        // Only an exact length match is reused. A larger pooled array is never
                        // handed out for a smaller request.
                        var bytes = MemoryPools.FirstOrDefault(x => x.Length == size);
                        if (bytes != null)
                        {
                            LogDebugFormat(UsingMemoryPoolLogString, size, bytes.PointerAddress,
                                                            info);

                            // The array is returned without clearing here, because
                            // ReleaseByteArrayCore zeroed it before pooling. This path skips the
                            // stale sweep that fresh allocations queue.
                            var array = bytes.BitmapBuffer;
                            MemoryPools.Remove(bytes);
                            bytes.Dispose();

                            return array;
                        }
                    }

                    bitmapBuffer = new byte[size];
                    if (DefaultLogger.IsDebugEnabled(LogName))
                    {
                        var pointerAddress = GetPointerAddress(bitmapBuffer);
                        lock (MemoryPoolLockObject)
                        {
                            LogDebugFormat(AllocateLogString, size, pointerAddress, MemoryPools.Count,
                                                            MemoryPools.Select(x => x.Length).Join(", "), info);
                        }
                    }
                }
                catch (OutOfMemoryException)
                {
                    ClearMemory();
                    Thread.Sleep(5);
                    continue;
                }

                break;
            }
            if (attemptCount > 1)
            {
                LogDebugFormat("Num of times took to allocate bytebuffer: " + attemptCount);
            }
            // Still null only if all 50 attempts threw, so the stale sweep runs synchronously here
            // before one last try.
            if (bitmapBuffer == null)
            {
                DefaultLogger.Error(LogName, "Unable to create byte array of size: " + size);

                CheckToClearOldByteArrays();

                try
                {
                    bitmapBuffer = new byte[size];
                    if (DefaultLogger.IsDebugEnabled(LogName))
                    {
                        var pointerAddress = GetPointerAddress(bitmapBuffer);
                        lock (MemoryPoolLockObject)
                        {
                            LogDebugFormat(
                                                       "2nd attempt, Allocating byte array of size: {0} ({1}), Current buffer count: {2}, {3}",
                                                       size,
                                                       pointerAddress, MemoryPools.Count, MemoryPools.Select(x => x.Length).Join(", "));
                        }
                    }
                    return bitmapBuffer;
                }
                catch (Exception e)
                {
                    DefaultLogger.Error(LogName, e,
                                        "OOM after 2nd attempt to allocate byte array and after attempting to clear old byte arrays, size: " +
                                        size);
                    throw new OutOfMemoryException("Out of memory exception trying to allocate outbuffer of size: " + size,
                                                   e);
                }
            }

            // Stale pooled arrays are pruned off the caller's thread after each fresh allocation.
            ThreadPool.QueueUserWorkItem(state => CheckToClearOldByteArrays());
            return bitmapBuffer;
        }

        public static void ClearAllSavedMemoryBuffers()
        {
            LogDebugFormat("ClearAllSavedMemoryBuffers");
            lock (MemoryPoolLockObject)
            {
                // The pool only drops its references here; the arrays become collectable once no
                // caller still holds them.
                MemoryPools.Clear();
            }
            ClearMemory();
        }

        public static void ClearMemory()
        {
            // The flag makes overlapping calls no-ops while a collection is queued or running. The
            // call returns at once and does not wait for the collection.
            lock (_clearMemorySync)
            {
                if (_clearMemoryInProgress) return;
                _clearMemoryInProgress = true;

                DefaultLogger.Debug(LogName, "Calling clear memory on new thread");
                ThreadPool.QueueUserWorkItem(x =>
                {
                    DefaultLogger.Debug(LogName, "Clearing memory GC.Collect");
                    // Collect, wait for finalizers, then collect again, so objects released by
                    // finalizers are reclaimed in the same pass.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                    DefaultLogger.Debug(LogName, "DONE Clearing memory GC.Collect");
                    // Reset on the worker without taking _clearMemorySync. After this, a later
                    // ClearMemory call can queue a new collection.
                    _clearMemoryInProgress = false;
                });
            }
        }

        public static byte[] GetFileByteArray(string fileName, string info = null)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException(fileName);
            }

            // FileShare.ReadWrite lets other processes keep the file open for writing while it is
            // read.
            using var inStream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

            // The buffer comes from the pool path, so its length equals the file length exactly. A
            // caller can hand it back through ReleaseByteArray.
            var bufferToReturn = AllocateByteArray(inStream.Length,
                                                    !string.IsNullOrWhiteSpace(info) ? info : "IOHelper.GetFileByteArray");

            inStream.Read(bufferToReturn, 0, (int)inStream.Length);
            inStream.Flush();
            inStream.Close();
            return bufferToReturn;
        }

        public static void ReleaseByteArray(byte[] byteArray, string info = null)
        {
            // Empty arrays are never pooled, so a zero-length request can never be served from the
            // pool.
            if (DoNotReuseMemoryBuffers || byteArray == null || byteArray.Length == 0)
            {
                return;
            }

            // do not clear here since could cause crash if we extend bytes further in some cases
            // The pool lock is held for the whole release, so the duplicate check and the add are
            // one step and an array released twice is pooled once.
            ThreadPool.QueueUserWorkItem(x =>
            {
                lock (MemoryPoolLockObject)
                {
                    ReleaseByteArrayCore(byteArray, info);
                }
            });
        }

        public static void SetDefaultByteArraySize(long size)
        {
            LogDebugFormat("setting default byte array size: " + size);

            // Only affects later pool decisions. Arrays already pooled are not re-examined.
            DefaultByteArraySize = size;
        }

        public static void WriteMemoryUsageToLogFile()
        {
            try
            {
                // The counter is created once, on the first call, and reused afterwards. It reads
                // the private working set of the instance named after the current process.
                if (_performanceCounter == null)
                {
                    _performanceCounter = new PerformanceCounter
                    {
                        CategoryName = "Process",
                        CounterName = "Working Set - Private",
                        InstanceName = Process.GetCurrentProcess().ProcessName,
                    };
                }
                LogDebugFormat("Total Memory: PerfCounter: {0:f2} MB, GC: {1:f2} MB",
                    _performanceCounter.NextValue() / MB, GC.GetTotalMemory(false) / MB);
            }
            catch (Exception e)
            {
                DefaultLogger.Error(LogName, e, "WriteMemoryUsageToLogFile");
            }
        }

        /// <summary>
        /// Pins the array briefly to read its address as a hex string. The pool uses this string as
        /// the array's identity for duplicate detection.
        /// </summary>
        internal static unsafe string GetPointerAddress(byte[] bitmapBuffer)
        {
            string pointerAddress;
            fixed (byte* x = bitmapBuffer)
            {
                pointerAddress = ((IntPtr)x).ToString("x");
            }
            return pointerAddress;
        }

        /// <summary>
        /// Returns whether the released array may be added. A true result in the eviction branch
        /// has already removed another entry. Example: with five pooled lengths [D, D, A, A, B] and
        /// A being released, the first entry that is neither D nor A is B, so B is evicted and true
        /// is returned. If every entry is D or A, nothing is evicted and false is returned.
        /// </summary>
        private static bool CheckToClearMaxByteArrays(int byteArrayLength, string pointerAddress, string info)
        {
            var keepReleasedByteArray = false;

            lock (MemoryPoolLockObject)
            {
                // An array already pooled under the same address is rejected, so a double release
                // adds it only once.
                if (MemoryPools.FirstOrDefault(x => x.PointerAddress == pointerAddress) != null)
                {
                    const string warn =
                        "Duplicate byte array trying to be added to MemoryPool - ignore pointer address: ";
                    var duplicateString = warn + pointerAddress + (info == null ? string.Empty : ", info: " + info);
                    DefaultLogger.Warn(LogName, duplicateString);
                    return false;
                }

                if (MemoryPools.Count >= 0 && MemoryPools.Count < MaxSavedByteArraysCount)
                {
                    keepReleasedByteArray = true;
                }
                else
                {
                    var countOfExistingLengths = MemoryPools.Count(x => x.Length == byteArrayLength);
                    if (byteArrayLength == DefaultByteArraySize)
                    {
                        // Example: with two default-size arrays pooled, a third is kept (2 < 4)
                        // even if the pool already holds five or more entries.
                        keepReleasedByteArray = countOfExistingLengths < DefaultByteArraySizeToKeepCount;
                        LogDebugFormat(
                            "Keep byte array for default value: " + keepReleasedByteArray + ", countOfExistingLengths: " +
                            countOfExistingLengths + (info == null ? string.Empty : ", info: " + info));
                    }
                    else
                    {
                        // try to clear out a size  that doesn't exist and one that isn't the default byte array size of us
                        var bitmapBuffer = MemoryPools.FirstOrDefault(x => (x.Length != DefaultByteArraySize) && (x.Length != byteArrayLength));
                        if (bitmapBuffer != null)
                        {
                            LogDebugFormat(RemovingToMakeRoomForLogString, bitmapBuffer.Length,
                                                            bitmapBuffer.PointerAddress, byteArrayLength, info);

                            MemoryPools.Remove(bitmapBuffer);
                            keepReleasedByteArray = true;
                        }
                    }
                }
            }

            return keepReleasedByteArray;
        }

        private static void CheckToClearOldByteArrays()
        {
            var memoryChanged = false;
            lock (MemoryPoolLockObject)
            {
                // Walks backwards so that RemoveAt does not shift entries that have not been
                // checked yet.
                for (int i = MemoryPools.Count - 1; i >= 0; i--)
                {
                    if (DateTime.Now - MemoryPools[i].AddedOn > StaleTimeSpan &&
                        MemoryPools[i].Length !=
                        DefaultByteArraySize)
                    {
                        LogDebugFormat("Removing stale byte array of size: " + MemoryPools[i].Length);
                        MemoryPools.RemoveAt(i);
                        memoryChanged = true;
                    }
                }
            }
            // A collection is scheduled only if something was actually removed.
            if (memoryChanged)
            {
                ClearMemory();
            }
        }

        private static void LogDebugFormat(string format, params object[] args)
        {
            // Suppresses only messages routed through this helper. Direct DefaultLogger calls
            // elsewhere in the class, such as Error, Warn and the ClearMemory debug lines, still
            // log.
            if (IsLoggingDisabled)
            {
                return;
            }

            if (DefaultLogger.IsDebugEnabled(LogName))
            {
                DefaultLogger.DebugFormat(LogName, format, args);
            }
        }

        private static unsafe void ReleaseByteArrayCore(byte[] byteArray, string info = null)
        {
            var releaseByteArrayLength = byteArray.Length;
            var pointerAddress = GetPointerAddress(byteArray);

            // On rejection the array is simply not referenced by the pool, and only the decision
            // is logged.
            if (!CheckToClearMaxByteArrays(releaseByteArrayLength, pointerAddress, info))
            {
                lock (MemoryPoolLockObject)
                {
                    LogDebugFormat(NotKeepingLogString, byteArray.Length,
                                                    pointerAddress,
                                                    MemoryPools.Count,
                                                    MemoryPools.Select(x => x.Length).Join(", "), info);
                }
                return;
            }

            fixed (byte* ptr = byteArray)
            {
                if (DefaultLogger.IsDebugEnabled(LogName))
                {
                    LogDebugFormat(AddingToMemoryPoolLogString, byteArray.Length,
                        ((IntPtr) ptr).ToString("x"), info);
                }
            }

            // Zeroed before pooling, so a later AllocateByteArray caller that reuses it receives a
            // cleared array.
            Array.Clear(byteArray, 0, releaseByteArrayLength);

            lock (MemoryPoolLockObject)
            {
                // The wrapper stores the address computed earlier, which is the same key the
                // duplicate check compares against.
                MemoryPools.Add(new ReusableBitmapBufferItem(byteArray, pointerAddress));
            }
        }
    }
}
