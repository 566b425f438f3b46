/*
 * Callers pass the connected board's Id as DeviceId to both members.
 */
namespace RecoveryTools.Abstractions.Core.Contracts;

public interface ILoadFile
{
    Task<List<T>> GetFilesServerAsync<T>(int DeviceId);
    T GetInfoFileString<T>(string filePath, int DeviceId);
}
