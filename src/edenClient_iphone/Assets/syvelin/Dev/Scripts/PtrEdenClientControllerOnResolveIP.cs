// Called with the public address that the resolve service answers for the gateway's serial.
public delegate void PtrEdenClientControllerOnResolveIP(syvelinIEdenClientController sender, string ip);
