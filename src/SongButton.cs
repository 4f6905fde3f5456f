/*
 * Holds a song's ID and the Text and Image references that a song list button shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class SongButton : MonoBehaviour {
	public string ID;
    public Text Artist;
	public Text Title;
	public Image Img_Artist;
	public Image Img_Title;
    public Image Img_Lyrics;
    public Image Img_Difficulty;
    public Image Img_Favorite;
}
