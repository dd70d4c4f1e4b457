/*
 * Episode details; an empty movie_image makes the series cover stand in.
 */
using System;

[Serializable]
public class EpisodeInfo
{
    public string movie_image;
}
