// Stand-ins for the ad service (GBNHZshow) and the analytics service (LANRIDORFlurry): no ad is shown
// and nothing is sent; each writes one line to the console with what it was given.
using System;

public class GBNHZshow {
	public static readonly GBNHZshow Instance = new GBNHZshow();
	public void ShowNow() { Console.WriteLine("ad: shown now"); }
	public void ShowWithDelay(float seconds) { Console.WriteLine("ad: shown after " + seconds + " s"); }
}

public class LANRIDORFlurry {
	public static readonly LANRIDORFlurry Instance = new LANRIDORFlurry();
	public void pSetEventStr(string eventName) { Console.WriteLine("event: " + eventName); }
	public void pSetEventKeyVal(string eventName, string value) { Console.WriteLine("event: " + eventName.Trim() + " = " + value); }
	public void pSetEventNameKeyVal(string eventName, string key, string value) {
		Console.WriteLine("event: " + eventName.Trim() + ": " + key.Trim() + ", " + value.Trim());
	}
}
