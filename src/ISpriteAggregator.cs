/*
 * Defines delegate types for converting between asset paths and GUIDs, loading assets and getting
 * an asset's path. It also defines a contract for gathering source textures and sprite frames:
 * Aggregate receives the lookups as delegates, and the results are read back through the two array
 * properties.
 */
using UnityEngine;

public delegate string PathFromGUIDDelegate(string guid);
public delegate string GUIDFromPathDelegate(string path);
public delegate Object LoadAssetDelegate(string path, System.Type type);
public delegate Object AssetLoaderDelegate(string path, System.Type type);
public delegate string GetAssetPathDelegate(Object asset);

public interface ISpriteAggregator
{
	void Aggregate(PathFromGUIDDelegate guid2Path, LoadAssetDelegate load, GUIDFromPathDelegate path2Guid);
	Texture2D[]		SourceTextures	{ get; }
	CSpriteFrame[]	SpriteFrames	{ get; }
}
