/*
 * Connects Everyplay recording events to a shared thumbnail texture, then shows or shares that
 * thumbnail. Awake does the setup once per run, guarded by Global.bEveryplayInit, so the handlers
 * stay bound to the instance that ran it first. Starting a recording requests a thumbnail into
 * Global.gThumbnail. Stopping it wraps that texture in a sprite and shows it on the img_EveryPlay
 * object. ShareThumbnail reads the same texture back into a temporary copy for sharing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class ReplayVideo : MonoBehaviour {

	public UI2DSprite mySpriteRenderer;
	
	// Thumbnail variables
	private bool thumbnailReady = false;
	private int thumbnailWidth = 450;
	private int thumbnailHeight = 254;
	private Sprite thumbnailSprite;
	
	void Awake () {
		if(!Global.bEveryplayInit) {
			Debug.Log("Init Everyplay");
			Everyplay.ReadyForRecording +=  OnReadyForRecording;
			// The 450x254 size must match the Rect that UpdateSprite uses when it creates the
			// sprite from this texture.
			Global.gThumbnail = new Texture2D(thumbnailWidth, thumbnailHeight, TextureFormat.RGBA32, false);
			Global.gThumbnail.wrapMode = TextureWrapMode.Clamp;
			Everyplay.SetThumbnailTargetTexture(Global.gThumbnail);
			Everyplay.ThumbnailTextureReady += ThumbnailReadyAtTexture;
			Everyplay.RecordingStarted += RecordingStarted;
			Everyplay.RecordingStopped += RecordingStopped;
			
			Everyplay.SetAudioResamplerQuality(1);
			Everyplay.SetLowMemoryDevice(true);
			Global.bEveryplayInit = true;
		}
	}

	// Everyplay page callback methods
	public void OnReadyForRecording(bool enabled) {
		if(enabled) {
			Debug.Log("Everyplay Device Supported");
		} else {
			Debug.Log("Everyplay Device Not Supported");
		}
	}
	
	public void RecordingStarted () {
		Debug.Log("Recording Started");
		Debug.Log("take thumbnail");
		Everyplay.TakeThumbnail();
	}
	
	void ThumbnailReadyAtTexture (Texture2D texture, bool portrait) {
		Debug.Log("Thumbnail Ready");
	}

	public void RecordingStopped () {
		Debug.Log("Recording Stopped");
		UpdateSprite();
	}

	// Share a copy of the current thumbnail
	public void ShareThumbnail (string caption, string description) {
		RenderTexture renderTexture = null;
		if(Global.gThumbnail != null) {
			renderTexture = new RenderTexture(Global.gThumbnail.width, Global.gThumbnail.height, 0, RenderTextureFormat.ARGB32);
			RenderTexture previousActive = RenderTexture.active;
			// ReadPixels copies from the active render target, so the blit target is made active
			// first and the previous target is restored afterwards.
			RenderTexture.active = renderTexture;
			Graphics.Blit(Global.gThumbnail, renderTexture);
			Texture2D shareTexture = new Texture2D(Global.gThumbnail.width, Global.gThumbnail.height, TextureFormat.RGB24, false);
			shareTexture.ReadPixels(new Rect(0, 0, Global.gThumbnail.width, Global.gThumbnail.height), 0, 0);
			shareTexture.Apply();
			RenderTexture.active = previousActive;
			SPShareUtility.ShareMedia(caption, description, shareTexture);
			// Both temporaries are destroyed after the share call to release their memory;
			// Global.gThumbnail itself is not changed.
			Destroy(renderTexture);
			Destroy(shareTexture);
		}
	}

	IEnumerator TakeThumbnail () {
		yield return new WaitForSeconds(0.5f);
		Debug.Log("take thumbnail");
		Everyplay.TakeThumbnail();
	}
	
	// Update thumbnail UI sprite
	void UpdateSprite () {
		Debug.Log("Create Thumbnail Sprite");
		// The previous sprite is destroyed before a new one replaces it, so repeated recordings
		// don't leave old sprites behind.
		if (thumbnailSprite != null) {
			Destroy(thumbnailSprite);
		}
		thumbnailSprite = Sprite.Create(Global.gThumbnail, new Rect(0, 0, thumbnailWidth, thumbnailHeight), new Vector2(0.5f, 0.5f));
		Debug.Log("Update Sprite");
		GameObject thumbObject = GameObject.Find("img_EveryPlay");
		UI2DSprite thumbImage = thumbObject != null ? thumbObject.GetComponent<UI2DSprite>() : null;
		if(thumbImage != null)
		{
			thumbImage.sprite2D = thumbnailSprite;
		}
	}
}
