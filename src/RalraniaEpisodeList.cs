/*
 * The episode list JSON: episodes, coming-soon banners and a minimum episode count; GetEnumerator
 * lets foreach walk the episodes directly.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RalraniaEpisodeList
{
    public List<RalraniaEpisode> Episodes = new List<RalraniaEpisode>();
    public List<ComingSoonBannerInfo> ComingSoonBanners = new List<ComingSoonBannerInfo>();
    public int MinEpisodesToShow;

    public IEnumerator<RalraniaEpisode> GetEnumerator()
    {
        return Episodes.GetEnumerator();
    }
}
