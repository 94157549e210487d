/// <summary>
/// Lists asset bundle names as enum members: platform version entries, banners, an episode list, a
/// product database and chapter bundles grouped under episode comments. The first two episode
/// groups pair each chapter with a supporting_assets member, while later groups list chapters
/// alone. Values are implicit, so inserting a member shifts every later value.
/// </summary>
public enum AssetBundles
{        
    android_version,
    android_version_a,
    banners,
    // ep1
    e1c1,
    e1c1_supporting_assets,
    e1c2,
    e1c2_supporting_assets,
    e1c3,
    e1c3_supporting_assets,
    e1c4,
    e1c4_supporting_assets,
    e1c5,
    e1c5_supporting_assets,
    e1c6,
    e1c6_supporting_assets,
    // ep2
    e2c1,
    e2c1_supporting_assets,
    e2c2,
    e2c2_supporting_assets,
    e2c3,
    e2c3_supporting_assets,
    e2c4,
    e2c4_supporting_assets,
    e2c5,
    e2c5_supporting_assets,
    e2c6,
    e2c6_supporting_assets,
    // ep3
    e3c1,
    e3c2,
    e3c3,
    e3c4,
    e3c5,
    e3c6,
    // ep4
    e4c1,
    e4c2,
    e4c3,
    e4c4,
    e4c5,
    e4c6,
    // ep5
    e5c1, 
    e5c2,
    e5c3,
    e5c4,
    e5c5,
    e5c6,
    // ep6
    e6c1,
    e6c2,
    e6c3, 
    e6c4,
    e6c5,
    e6c6,

    episodelist,
    ios_version,
    ios_version_a,
    ios_version_b,
    ios_version_j,
    ios_version_k,
    product_database
}
