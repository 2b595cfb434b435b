/*
 * Tracks which of three save profiles exist, which one is selected and when each was last played;
 * SaveManager keeps it as JSON in saveProfile.data.
 */
using System;
using Newtonsoft.Json;

[Serializable]
public class SaveFileProfiles
{
	public int fileVersion = 1;
	public bool isProfile1Exists = true;
	public bool isProfile2Exists;
	public bool isProfile3Exists;
	public int selectedProfileNumber = 1;
	public DateTime profile1LastPlayedDateTime = DateTime.MinValue;
	public DateTime profile2LastPlayedDateTime = DateTime.MinValue;
	public DateTime profile3LastPlayedDateTime = DateTime.MinValue;

	/// <summary>
	/// Updates only the of selected profile data.
	/// </summary>
	public void UpdateSelectedProfileData()
	{
		// The three checks are independent, so a selectedProfileNumber outside 1 to 3 changes
		// nothing. DateTime.Now gives local time.
		if(selectedProfileNumber == 1)
		{
			profile1LastPlayedDateTime = DateTime.Now;
			isProfile1Exists = true;
		}
		if(selectedProfileNumber == 2)
		{
			profile2LastPlayedDateTime = DateTime.Now;
			isProfile2Exists = true;
		}
		if(selectedProfileNumber == 3)
		{
			profile3LastPlayedDateTime = DateTime.Now;
			isProfile3Exists = true;
		}
	}
}
