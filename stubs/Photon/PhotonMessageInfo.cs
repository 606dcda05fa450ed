// Replacement of Photon's client library (PUN): what an RPC's optional last parameter tells (sender, view, time).
public struct PhotonMessageInfo
{
	private readonly int timeInt;
	public readonly PhotonPlayer sender;
	public readonly PhotonView photonView;

	public PhotonMessageInfo(PhotonPlayer player, int timestamp, PhotonView view)
	{
		sender = player;
		timeInt = timestamp;
		photonView = view;
	}

	public PhotonPlayer Sender { get { return sender; } }

	public double timestamp { get { return ((uint)timeInt) / 1000.0; } }

	public override string ToString()
	{
		return string.Format("[PhotonMessageInfo: Sender='{1}' Senttime={0}]", timestamp, sender);
	}
}
