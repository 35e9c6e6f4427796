/*
 * Stand-in for the host program's types: a ManagedMMD record that holds string fields and blobs
 * by (field, occurrence) and fixed fields by index, and a UIDispatcher that runs the work on the
 * caller's thread. Only the members that DocumentScanner and its example call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belrelor
{
    public class ManagedMMD
    {
        readonly Dictionary<(int, int), string> fields = new Dictionary<(int, int), string>();
        readonly Dictionary<(int, int), byte[]> blobs = new Dictionary<(int, int), byte[]>();
        readonly Dictionary<int, int> fixedFields = new Dictionary<int, int>();

        public void PutField(int field, int occurrence, string value) => fields[(field, occurrence)] = value;

        /// <summary>The stored string, or null when the field was never put.</summary>
        public string GetFieldString(int field, int occurrence)
        {
            return fields.TryGetValue((field, occurrence), out string value) ? value : null;
        }

        public void PutFixedField32(int index, int value) => fixedFields[index] = value;

        public int GetFixedField32(int index)
        {
            return fixedFields.TryGetValue(index, out int value) ? value : 0;
        }

        public void PutBlob(int field, int occurrence, byte[] bytes) => blobs[(field, occurrence)] = (byte[])bytes.Clone();

        /// <summary>Copies the first occurrence of the blob into the buffer, as much as fits.</summary>
        public void GetBlob(int field, byte[] buffer)
        {
            if (blobs.TryGetValue((field, 0), out byte[] blob))
            {
                Array.Copy(blob, buffer, Math.Min(blob.Length, buffer.Length));
            }
        }
    }
}

namespace Belrelor.WPFCalls
{
    public static class UIDispatcher
    {
        /// <summary>Runs the function for the caller and hands back its result, or its exception, as a Task.</summary>
        public static Task<bool> InvokeAsync(Func<bool> function)
        {
            try
            {
                return Task.FromResult(function());
            }
            catch (Exception e)
            {
                return Task.FromException<bool>(e);
            }
        }
    }
}
