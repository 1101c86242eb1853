/*
 * Sets this AudioSource's volume from how close the players' bots are, and in single player also
 * its stereo pan, recomputing on every 15th LateUpdate. Start reads the source's min and max
 * distance and its starting volume, which later serve as the fade range and the volume ceiling. It
 * also reads the player count once. With one player it follows Common.activeBot; otherwise it sums
 * separate volumes for the objects named WhiteBot and BlackBot.
 */
using UnityEngine;

[System.Serializable]
public class SoundControl : MonoBehaviour {

	private float minDistance;
	private float maxDistance;
	private float maxVolume;
	private float activeVolume;
	private float whiteVolume;
	private float blackVolume;
	private float mixedVolume;
	
	private GameObject whiteBot;
	private GameObject blackBot;
	
	private Vector2 distanceToActive;
	private Vector2 distanceToWhite;
	private Vector2 distanceToBlack;

	private string channel;

	private Common commonScript;
	private int numPlayers;
	
	private int counter;
	
	
	void Start () {
		minDistance = audio.minDistance;
		maxDistance = audio.maxDistance;
		maxVolume = audio.volume;
		
		whiteVolume = 0;
		blackVolume = 0;

		whiteBot = GameObject.Find("WhiteBot");
		blackBot = GameObject.Find("BlackBot");
		
		commonScript = (Common)GameObject.Find("Global").GetComponent(typeof(Common));
		numPlayers = commonScript.GetNumPlayers();
		
		// Starting at 14 makes the first LateUpdate reach 15 and compute immediately.
		counter = 14;
	}
	
	
	void LateUpdate () {

		counter++;
		
		if(counter == 15){
			counter = 0;
			
			if(numPlayers == 1){
			
				if(Common.activeBot){
					// Subtracting Vector3s into a Vector2 drops Z, so only X and Y distance count.
					distanceToActive = transform.position - Common.activeBot.transform.position;
				
					if(distanceToActive.x <= 0)
						channel = "left";
					else
						channel = "right";
					
					distanceToActive.x = Mathf.Abs(distanceToActive.x);
					distanceToActive.y = Mathf.Abs(distanceToActive.y);
					
					
					if(distanceToActive.x < maxDistance && distanceToActive.y < maxDistance){
	
						// Linear fade on the larger axis. With minDistance 2, maxDistance 12, dx 7
						// and dy 4 the ratios are 0.5 and 0.2, giving a volume of 0.5. Being
						// closer than minDistance gives more than 1, which the final Min caps.
						activeVolume = 1 - Mathf.Max( (distanceToActive.x - minDistance) / (maxDistance - minDistance), (distanceToActive.y - minDistance) / (maxDistance - minDistance) );
						
						// Pan grows with horizontal distance and is negative when this object is
						// at or left of the bot: dx 6 with maxDistance 12 gives -0.5.
						if(channel == "left")
							audio.pan = 0 - distanceToActive.x / maxDistance;
						else
							audio.pan = 0 + distanceToActive.x / maxDistance;
					} else
						activeVolume = 0;
					
				}
				
				// If activeBot is missing, the previous activeVolume is kept.
				mixedVolume = activeVolume;
			}
			else{
				if(whiteBot){
					distanceToWhite = transform.position - whiteBot.transform.position;
					// Unlike single player, minDistance is subtracted first and the fade divides
					// by maxDistance alone.
					distanceToWhite.x = Mathf.Abs(distanceToWhite.x) - minDistance;
					distanceToWhite.y = Mathf.Abs(distanceToWhite.y) - minDistance;
					
					if(distanceToWhite.x < maxDistance && distanceToWhite.y < maxDistance)
						whiteVolume = 1 - Mathf.Max(distanceToWhite.x / maxDistance, distanceToWhite.y / maxDistance);
					else
						whiteVolume = 0;
				}
				
				
				
				if(blackBot){
					distanceToBlack = transform.position - blackBot.transform.position;
					distanceToBlack.x = Mathf.Abs(distanceToBlack.x) - minDistance;
					distanceToBlack.y = Mathf.Abs(distanceToBlack.y) - minDistance;
					
					if(distanceToBlack.x < maxDistance && distanceToBlack.y < maxDistance)
						blackVolume = 1 - Mathf.Max(distanceToBlack.x / maxDistance, distanceToBlack.y / maxDistance);
					else
						blackVolume = 0;
				}
				
				// Two nearby bots can add up to more than one alone; the Min below caps the sum at
				// maxVolume.
				mixedVolume = whiteVolume + blackVolume;
			}
			
			audio.volume = Mathf.Min(mixedVolume, maxVolume);
		}
	}
}
