/*
 * Converts between managed structs and byte buffers that start with one command byte followed by
 * the raw struct image. Deserialize and Serialize pin the array and move the pinned address
 * forward by one to skip that byte, then marshal using the struct's layout. SerializeArray lays
 * several structs end to end after that byte. ReadScheduler wraps Deserialize so that a bad buffer
 * becomes a logged warning and a default scheduler_t instead of an exception.
 */
using System;
using System.Runtime.InteropServices;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Core.Entities.Structs;

namespace RecoveryTools.Core.Helpers;

public static class BoardEntitiesHandlerHelper
{
     public static T Deserialize<T>(byte[] inputBuffer,bool isSchedulerTask_t = false)
    {
        if (inputBuffer == null)
            throw new ArgumentNullException(nameof(inputBuffer));

        int structSize = Marshal.SizeOf(typeof(T));
        // The buffer must hold the leading byte plus a whole struct, so a 40-byte struct needs at
        // least 41 bytes or an ArgumentException is thrown.
        if (inputBuffer.Length < structSize + 1)
            throw new ArgumentException(nameof(inputBuffer));

        // Pinning stops the GC from moving the array while it is read through a raw pointer, and
        // the finally block frees the handle even if marshaling throws.
        GCHandle handle = GCHandle.Alloc(inputBuffer, GCHandleType.Pinned);
        try
        {
            var offs = IntPtr.Add(handle.AddrOfPinnedObject(), 1);
            return Marshal.PtrToStructure<T>(offs);
        }
        finally
        {
            handle.Free();
        }
    }
    
    public static byte[] Serialize<T>(T settings,byte firstByte)
    {
        byte[] bytes = new byte[Marshal.SizeOf<T>()+1];
        bytes[0] = firstByte;

        GCHandle pinnedArray = GCHandle.Alloc(bytes, GCHandleType.Pinned);
        try
        {
            IntPtr pointer = IntPtr.Add(pinnedArray.AddrOfPinnedObject(),1);
            Marshal.StructureToPtr(settings, pointer, false);
        }
        finally
        {
            pinnedArray.Free();
        }

        return bytes;
    }

    public static byte[] SerializeArray<T>(T[] settings,byte firstByte)
    {
        int structSize = Marshal.SizeOf<T>();
        // The array is one leading byte plus every struct image, so three 10-byte structs give 31
        // bytes.
        byte[] bytes = new byte[structSize * settings.Length+1];
        bytes[0] = firstByte;

        GCHandle pinnedArray = GCHandle.Alloc(bytes, GCHandleType.Pinned);
        try
        {
            
            IntPtr pointer = IntPtr.Add(pinnedArray.AddrOfPinnedObject(),1);
            foreach (T setting in settings)
            {
                Marshal.StructureToPtr(setting, pointer, false);
                pointer = IntPtr.Add(pointer, structSize);
            }
        }
        finally
        {
            pinnedArray.Free();
        }
        return bytes;
    }
    
    public static scheduler_t ReadScheduler(byte[] arr, IApplicationLogs _logs)
    {
        try
        {
            return Deserialize<scheduler_t>(arr,true);
        }
        catch (Exception exception)
        {
            _logs.AddWarningLog(exception.Message ?? "", $"{typeof(IReader).FullName}.ReadScheduler");
        }

        return new scheduler_t();
    }
}
