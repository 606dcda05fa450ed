/// <summary>
/// The Myanmar mobile carriers a phone number, a top-up card or a carrier bill belongs to; the name is
/// what the payment requests send.
/// </summary>
public enum TelecomType
{
	Telenor,
	Ooredoo,
	MPT,
	MyTel
}
