// Replacement of Photon's client library (PUN): [PunRPC] marks the methods that PhotonView.RPC may call.
using System;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}
