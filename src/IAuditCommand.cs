using com.torvinex.rpc;

/// <summary>
/// A game command sent through a service; CallStatus is null until it has been sent.
/// </summary>
public interface IAuditCommand : INetworkCommand
{
	CallStatus CallStatus { get; }
}
