/*
 * Data shared by all profiles: gems, redeem codes, purchases and slot counts, stored directly
 * under the persistent data path.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveFilePermanent
{
	public int fileVersion = 1;
	public int gemAmount;
	public List<string> usedRedeemCodes = new List<string>();
	public int numberOfSlots = 25;
	public int numberOfSlotsForStorage = 15;
	public List<IAPElement> iapElements = new List<IAPElement>();
}
