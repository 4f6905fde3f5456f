/*
 * Holds one playlist entry's metadata and its timed lyrics. The default constructor fills
 * free-play defaults through Reset, and the other constructor takes every field as text from a
 * playlist row.
 */
using System;
using System.Collections.Generic;

public class Song {
    public string ID;
    public string Language;
    public string Group;
    public string Category;
    public int Year;
    public int Popularity;
    public string Difficulty;
    public int PersonNo;
    public string HasLyrics;
    public string Title;
    public string Description;
    public string Artist;
    public string Content;
    public List<Lyrics> lyrics = new List<Lyrics>();

    // Constructors
    public Song () {
		Reset ();
	}

	/// <summary>
	/// Year, Popularity and PersonNo go through int.Parse, so a non-numeric or empty value throws
	/// FormatException and no Song is made. An empty artist becomes "Anonymous", but a null one
	/// stays null.
	/// </summary>
	public Song(string p_strGroup, string p_strCategory, string p_strId, string p_strLanguage, string p_strYear, string p_strPopularity, 
		string p_strDifficulty, string p_strPersonNo, string p_strHasLyrics, string p_strTitle, string p_strDescription, string p_strArtist) {

		if (p_strArtist == string.Empty) {
			p_strArtist = "Anonymous";
		}

		ID = p_strId;
		Group = p_strGroup;
		Category = p_strCategory;
		Language = p_strLanguage;
        Year = int.Parse(p_strYear);
        Popularity = int.Parse(p_strPopularity);
        Difficulty = p_strDifficulty;
        PersonNo = int.Parse(p_strPersonNo);
        HasLyrics = p_strHasLyrics;
		Title = p_strTitle;
		Description = p_strDescription;
		Artist = p_strArtist;
		Content = string.Empty;
		lyrics = new List<Lyrics> ();
	}
		
	/// <summary>
	/// Sets the free-play defaults, with Year as the current year, and gives lyrics a new empty
	/// list rather than clearing the old one.
	/// </summary>
	public void Reset() {
        ID = string.Empty;
        Group = "GC";
        Category = string.Empty;
        Language = "EN";
        Year = DateTime.Today.Year;
        Popularity = 3;
        Difficulty = "M";
        PersonNo = 1;
        HasLyrics = "N";
        Title = "Free Play - Piano Music";
        Description = string.Empty;
        Artist = string.Empty;
        Content = string.Empty;
        lyrics = new List<Lyrics>();
    }
}
