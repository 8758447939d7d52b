// The game's small value types, named by the scripts that use them.

public enum CharacterType { FireBoy, WaterGirl }

// The index into CharacterSkinManager's skin arrays, saved as an int.
public enum SkinType { fireBoyWaterGirl = 0, earthBoyAirGirl = 1, lightBoyDarknessGirl = 2, retro_fireBoyWaterGirl = 3 }

public enum ButtonInputType { JumpButton, LeftButton, RightButton }

// Preset chat phrases; '_' reads as a space.
public enum BubbleMessageType { Hello, Good_Job, Wait_For_Me, Hurry_Up, Thank_You, Oops }

// Pairs a SliderController with the SliderMirrorController it turns.
public enum SliderColor { Red, Green, Blue, Yellow }

// One per purchase handler of FBWG_IAP_Manager.
public enum IapType { NoAdsUpgrade, UnlockAllLevelsUpgrade, SkinRetroUpgrade, SkinEarthAirUpgrade, SkinDarkLightUpgrade }

public enum RewardedVideoAdPlatform { Unity, Google }
