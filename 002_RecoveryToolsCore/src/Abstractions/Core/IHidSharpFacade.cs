/*
 * Declares a single entry point over the HID link: opening the device by vendor and product id,
 * initialising the board, and sending packets either without waiting or while waiting up to a
 * timeout for the reply.
 */
namespace RecoveryTools.Abstractions.Core;

public interface IHidSharpFacade
{
    event Action? OnOpenDevice;
    event Action? OnCloseDevice;
    event Action<byte[]> OnGetStructsBoard;
    event Action<byte[]>? PacketReceived;
    void Initial(int vidHex, int pidHex);
    (bool, byte[]) InitializeBoardAsync(int timeout, bool fullInit = true);
    void SendPacket(byte[] data);
    byte[] SendPacketAsync(byte[] data, int timeout);
}
