/*
 * Keeps a cache of other players' public data and links the local save to a cloud account through
 * Facebook login. Initialize wires everything. Leaderboard tiers are queried one after another for
 * their top ids, and once the last query ends, FetchTierAvatars queues those ids into
 * PlayersToFetch. That subject is drained one request at a time, with each result delayed by the
 * throttle, into AvailablePlayers and PlayersByLeaderboardTier, which GetNextBossByDifficulty
 * later draws from. A Facebook login event runs SyncToFacebook with the custom info stored on disk
 * and restarts the app when the resulting cloud id differs from the one logged on.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Zenject;
using Facebook.Unity;

public class SocialPlatformService : IInitializable
{
    [Inject] PlayerData player;
    [Inject] TimeService timeService;
    [Inject] FollowersLeaderboardService followersLeaderboardService;
    [Inject] FacebookService facebookService;
    [Inject] PlayFabSaveLoad playFabSaveLoad;
    [Inject] PlayFabClient playFabClient;
    [Inject] Encryptor encryptor;
    [Inject] AvatarAssetManager avatarAssetManager;

    /// <summary>
    /// All subscriptions made in Initialize are tied to this object's lifetime through AddTo.
    /// </summary>
    [Inject(Id = "Root")] GameObject root;

    public const string DEFAULT_SUPERSTAR_NPC = "Luna";
    public const string WANNABE_NPC = "Wannabe";
    /// <summary>
    /// Top entries requested per tier; only those with a stat value above zero are kept.
    /// </summary>
    public const int FETCHED_IDS_PER_TIER = 20;
    /// <summary>
    /// Appended to Application.persistentDataPath, so the leading slash is needed to form the path.
    /// </summary>
    public const string FB_CUSTOM_ID_FILE = "/custominfo.txt";
    /// <summary>
    /// Applied by Delay inside Concat chains, so the next leaderboard or player request starts
    /// about one second after the previous one completes.
    /// </summary>
    private TimeSpan REQUEST_THROTTLE = TimeSpan.FromSeconds(1);

    public ReactiveDictionary<string, PublicPlayerData> AvailablePlayers = new ReactiveDictionary<string, PublicPlayerData>();
    /// <summary>
    /// Replaced per tier each time that tier's leaderboard result arrives.
    /// </summary>
    public Dictionary<TierID, List<string>> PlayerIdsByLeaderboardTier = new Dictionary<TierID, List<string>>();
    /// <summary>
    /// Appended to as fetched players arrive; the fetch-time check in Initialize keeps an id from
    /// being fetched and added twice.
    /// </summary>
    public Dictionary<TierID, List<PublicPlayerData>> PlayersByLeaderboardTier = new Dictionary<TierID, List<PublicPlayerData>>();
    /// <summary>
    /// Item1 is the player id and Item2 the tier stored on the fetched data.
    /// </summary>
    public Subject<Tuple<string, TierID>> PlayersToFetch = new Subject<Tuple<string, TierID>>();

    /// <summary>
    /// Names passed to FetchPlayerPublicDataById, later written over the fetched avatar's
    /// DisplayName.
    /// </summary>
    Dictionary<string, string> PlayerIdsToLeaderboardDisplayNames = new Dictionary<string, string>();

    public void Initialize()
    {
        facebookService.IsLoggedToFacebook
            .Where(l => !l)
            .Subscribe(l => { })
            .AddTo(root);

        // Observable to fetch an id. If it succeds, continue the enumeration through. If it fails,
        // return a null playerdata and continue through, listening for the next id.
        PlayersToFetch
            .Where(p => !AvailablePlayers.ContainsKey(p.Item1) && p.Item1 != player.playerId)
            .Select(id =>
                // Checked again at fetch time: the same id may be queued twice.
                Observable.Return(id).Where(p_ => !AvailablePlayers.ContainsKey(p_.Item1)).SelectMany(p_ =>
                    PopulateAvailablePlayer(p_.Item1, p_.Item2)
                    .Catch((Exception e) => {
                        // Turning the error into a null keeps the Concat chain and its
                        // subscription alive; AddPublicPlayerDataToCollections ignores the null.
                        Debug.LogWarning("Error fetching player: " + e);
                        return Observable.Return<PublicPlayerData>(null);
                    })))
            .Concat()
            .Subscribe(AddPublicPlayerDataToCollections)
            .AddTo(root);

        // Always load the latest cloud data if logging in to a new account.
        facebookService.FacebookEvents
            .Where(e => e.Item1 == FacebookEvent.LOGIN)
            .SelectMany(e =>
            {
                // Read before syncing because SyncToFacebook may add a CustomId to this object and
                // write it back to disk.
                var customInfo = this.GetCustomInfo();
                var accessToken = (AccessToken)e.Item2;
                return this.SyncToFacebook(accessToken, customInfo);
            })
            .Subscribe(pfId => {
                if (pfId != playFabClient.LoggedOnPlayerId.Value)
                {
                   // If we got linked to a new playerid that the user doesn't know about, restart the app
                   // so that local save is reloaded.
                   MainSaver.Restart();
                }
            })
            .AddTo(root);

        // Friend entries are dictionaries; only those with an "id" key are sent for mapping, and
        // the result replaces player.PlayFabToFBIds.
        facebookService.FacebookEvents
            .Where(e => e.Item1 == FacebookEvent.MY_DATA)
            .Select(e => (MyFacebookData)e.Item2)
            .SelectMany(fbData =>
                playFabClient.GetPlayFabToFacebookIdMapping(fbData.friends
                    .Where(f => ((Dictionary<string, object>)f).ContainsKey("id"))
                    .Select(f => (string)((Dictionary<string, object>)f)["id"]).ToList())
                )
            .Subscribe(fbToPf => player.PlayFabToFBIds.Value = fbToPf)
            .AddTo(root);

        // Fetch the top ids from the leaderboard, store them in a dictionary, and delay
        // between requests. Don't allow errors to stop the subscription.
        var firstLeaderboardFetch = followersLeaderboardService.LeaderboardTiers
            .Select( tier => 
                    Observable.Return(tier)
                        .SelectMany(tier_ => playFabClient.GetLeaderboardTop(tier_.Id.ToString(), FETCHED_IDS_PER_TIER))
                        .Do(lb => PlayerIdsByLeaderboardTier[tier.Id] = lb.Entries.Where(e => e.StatValue > 0).Select(e => e.PlayerId).ToList())
                        .Delay(REQUEST_THROTTLE)
                        .CatchIgnore((Exception e) => { }));

        // Concat runs the tier requests in sequence, and CatchIgnore lets a failing tier end
        // quietly. LastOrDefault waits for all of them, so FetchTierAvatars runs once with
        // whatever ids were gathered.
        firstLeaderboardFetch
            .Concat()
            .LastOrDefault()
            .Subscribe(_ => FetchTierAvatars())
            .AddTo(root);
    }

    public Avatar GetSuperstarAvatar()
    {
        return GetNpcAvatar(DEFAULT_SUPERSTAR_NPC);
    }

    public Avatar GetWannabeAvatar()
    {
        return GetNpcAvatar(WANNABE_NPC);
    }

    /// <summary>
    /// A known NPC comes from the asset manager. Any other name gets a female avatar with that
    /// name, the first available skin color, the default eye color, no items and voice ONE.
    /// </summary>
    public Avatar GetNpcAvatar(string name)
    {
        return avatarAssetManager.Npcs.ContainsKey(name)
            ? NpcParser.NpcToAvatar(avatarAssetManager.Npcs[name])
            : new Avatar(
                name,
                Avatar.Gender.FEMALE,
                EquippableItemParser.HexToColor(Avatar.AvailableSkinColors()[0]),
                Avatar.DefaultEyeColor(Avatar.Gender.FEMALE),
                new Dictionary<EquippableItemType, string>(),
                VoiceStyle.ONE);
    }

    /// <summary>
    /// Returns the cloud player id the account ends up on. If this Facebook id is already linked,
    /// it logs in again and reports the current id, even on error. Otherwise it logs in with
    /// Facebook, links a custom id, and may copy local data to the cloud. ACCOUNT_NOT_FOUND links
    /// Facebook to the current account instead, and other PlayFab errors propagate.
    /// </summary>
    public IObservable<string> SyncToFacebook(AccessToken fbAccessToken, JSONObject customInfo)
    {
        IObservable<string> onSuccessfulSync;

        if (fbAccessToken.UserId == playFabClient.LinkedFacebookId)
        {
            onSuccessfulSync = playFabClient.LoginWithFacebook(fbAccessToken.TokenString, false)
            .Select(_ => playFabClient.LoggedOnPlayerId.Value)
            .Catch((System.Exception e) => Observable.Return(playFabClient.LoggedOnPlayerId.Value));
        }
        else
        {
            // True when the device is already linked to a different Facebook id; passed on to
            // LoginWithFacebook.
            bool linkedToOtherFacebookId = !string.IsNullOrEmpty(playFabClient.LinkedFacebookId);
            onSuccessfulSync = playFabClient.LoginWithFacebook(fbAccessToken.TokenString, linkedToOtherFacebookId)
            .SelectMany((fbLogin) =>
            {
                var linkedPlayfabID = JSONExtracting.asString(fbLogin, "PlayFabId", () => string.Empty);
                // Reuses the stored custom id or creates a new GUID, and writes it into customInfo
                // so the file keeps the same id next time.
                var customID = JSONExtracting.asString(customInfo, "CustomId", () => Guid.NewGuid().ToString());
                var sessionTicket = JSONExtracting.asString(fbLogin, "SessionTicket", () => string.Empty);

                customInfo.SetField("CustomId", customID);

                // WriteCustomInfo runs only after LinkCustomId emits, so the file records only an
                // id that was linked.
                return playFabClient.LinkCustomId(customID, true, sessionTicket)
                    .Do(_ => WriteCustomInfo(customInfo))
                    .SelectMany(_ =>
                    {                        
                        bool newlyCreated = JSONExtracting.asBool(fbLogin, "NewlyCreated", () => false);
                        int userDataVersion = 
                            JSONExtracting.asInt(
                                JSONExtracting.asJSONObject(fbLogin, "InfoResultPayload", JSONObject.Type.OBJECT),
                                "UserDataVersion", () => 0
                            );
                        // Local data is copied up for a new account or old data. For example,
                        // UserDataVersion 1 copies, 2 on an existing account does not, and a
                        // missing version reads as 0 and copies.
                        if (newlyCreated || userDataVersion < 2)
                        {
                            return playFabSaveLoad.CopyToCloud(this.player, linkedPlayfabID, sessionTicket)
                                .Select(__ => linkedPlayfabID);
                        }
                        else
                        {
                            return Observable.Return(linkedPlayfabID);
                        }
                    });
            })
            .Catch<string, PlayFabException>(e => {
                if (e.error != PlayFabError.ACCOUNT_NOT_FOUND)
                {
                    return Observable.Throw<string>(e);
                }

                return playFabClient.LinkFacebookAccount(fbAccessToken.TokenString)
                .Select(_ => playFabClient.LoggedOnPlayerId.Value);
            });
        }

        return onSuccessfulSync;
    }

    /// <summary>
    /// Decrypts the stored file into JSON. A missing file or any read, decrypt or parse exception
    /// yields an empty object.
    /// </summary>
    public JSONObject GetCustomInfo()
    {
        var path = Application.persistentDataPath + FB_CUSTOM_ID_FILE;
        try
        {
            return !File.Exists(path)
                ? JSONObject.Create()
                : JSONObject.Create(encryptor.Decrypt(File.ReadAllText(path)));
        }
        catch (Exception)
        {
            return JSONObject.Create();
        }
    }

    void WriteCustomInfo(JSONObject customInfo)
    {
        try
        {
            var path = Application.persistentDataPath + FB_CUSTOM_ID_FILE;
            // A failed write is swallowed, so linking still succeeds without the local file.
            File.WriteAllText(path, encryptor.Encrypt(customInfo.ToString()));
        }
        catch (Exception)
        {
            // Cloud ID Writing failed, rely on playfab facebook connection to maintain player info
        }
    }

    // Fetch the next boss from the already fetched players of a tier chosen by difficulty.
    // Fallback on nextboss if there are no available players.
    public PublicPlayerData GetNextBossByDifficulty(BossDifficulty difficulty)
    {
        // Get random tier based on requested difficulty
        var bossTiers = GetBossTiersByDifficulty(difficulty, followersLeaderboardService.CurrentLeaderboardTier.Value);
        var bossTierArray = bossTiers.Select(t => t.Id).ToArray();
        // Picks one of the candidate tiers uniformly.
        var randomTier = bossTierArray[UnityEngine.Random.Range(0, bossTierArray.Length)];

        // Get random player from the boss tier
        if (PlayersByLeaderboardTier.ContainsKey(randomTier) && PlayersByLeaderboardTier[randomTier].Count > 0)
        {
            var playerChoices = PlayersByLeaderboardTier[randomTier];
            return playerChoices[UnityEngine.Random.Range(0, playerChoices.Count)];
        }

        // Fall back to picking a random player from whoever is cached
        if(AvailablePlayers.Count > 0)
        {
            // ElementAt enumerates the dictionary, so the pick is by enumeration position.
            return AvailablePlayers.ElementAt(UnityEngine.Random.Range(0, AvailablePlayers.Count)).Value;
        }

        // If we don't know any players at all, we still don't know this boss's id
        if (string.IsNullOrEmpty(player.NextBoss.playerId))
        {
            // So we use a canned boss avatar
            return new PublicPlayerData
            {
                avatar = GetWannabeAvatar(),
                leaderboardTier = followersLeaderboardService.CurrentLeaderboardTier.Value.Id,
            };
        }

        // Reached only when no players are cached and NextBoss has a player id.
        return player.NextBoss;
    }

    /// <summary>
    /// veryEasy gives all lower tiers, easy the tier below, normal the player's own, hard the tier
    /// above, and impossible all upper tiers; any other value falls back to the player's tier.
    /// </summary>
    IEnumerable<LeaderboardTier> GetBossTiersByDifficulty(BossDifficulty difficulty, LeaderboardTier playerTier)
    {
        switch(difficulty)
        {
            case BossDifficulty.veryEasy:
            return followersLeaderboardService.GetLowerTiers(playerTier);
            case BossDifficulty.easy:
            return new List<LeaderboardTier>{
                followersLeaderboardService.GetTierBelow(playerTier)
            };
            case BossDifficulty.normal:
            return new List<LeaderboardTier>{
                playerTier
            };
            case BossDifficulty.hard:
            return new List<LeaderboardTier>{
                followersLeaderboardService.GetTierAbove(playerTier)
            };
            case BossDifficulty.impossible:
            return followersLeaderboardService.GetUpperTiers(playerTier);
        }

        return new List<LeaderboardTier>{
            playerTier
        };
    }

    /// <summary>
    /// Queues ids round-robin by rank. With tiers A [a1, a2, a3] and B [b1], the order is a1, b1,
    /// a2, a3. The early return matters because Max throws on an empty sequence.
    /// </summary>
    void FetchTierAvatars()
    {
        if(PlayerIdsByLeaderboardTier.Count == 0)
        {
            return;
        }

        // Fetch from the top of each tier, so that you can see the top X of each everytime the leaderboard is opened
        var longestList = PlayerIdsByLeaderboardTier.Values.Max(t => t.Count);
        for(int i = 0; i < longestList; i++){
            foreach(var tierId in PlayerIdsByLeaderboardTier.Keys)
            {
                if(PlayerIdsByLeaderboardTier[tierId].Count > i)
                {
                    // Passing null keeps any display name stored earlier for that id.
                    FetchPlayerPublicDataById(PlayerIdsByLeaderboardTier[tierId][i], tierId, null);
                }

            }
        }        
    }

    /// <summary>
    /// Null comes from a failed fetch and is skipped. A tier's list is created on its first player.
    /// </summary>
    void AddPublicPlayerDataToCollections(PublicPlayerData player)
    {
        if (player != null)
        {
            AvailablePlayers[player.playerId] = player;

            if (!PlayersByLeaderboardTier.ContainsKey(player.leaderboardTier))
            {
                PlayersByLeaderboardTier[player.leaderboardTier] = new List<PublicPlayerData>();
            }

            PlayersByLeaderboardTier[player.leaderboardTier].Add(player);
        }
    }

    /// <summary>
    /// The display name is stored even for the local player, but only other ids are queued.
    /// </summary>
    public void FetchPlayerPublicDataById(string playerId, TierID leaderboardTier, string leaderboardDisplayName)
    {
        if (leaderboardDisplayName != null)
        {
            PlayerIdsToLeaderboardDisplayNames[playerId] = leaderboardDisplayName;
        }

        if (playerId != player.playerId)
        {
            PlayersToFetch.OnNext(Tuple.Create(playerId, leaderboardTier));
        }
    }


    IObservable<PublicPlayerData> PopulateAvailablePlayer(string playerId, TierID leaderboardTier)
    {
        // The delay also holds back completion, so the next queued fetch starts only after the
        // throttle has passed.
        return GetPublicPlayerData(playerId, leaderboardTier).Delay(REQUEST_THROTTLE);
    }

    IObservable<PublicPlayerData> GetPublicPlayerData(string id, TierID leaderboardTier)
    {
        return playFabClient.GetUserData(new List<string>(), id)
            .Select(json =>
            {
                var publicPlayerData = new PublicPlayerData
                {
                    playerId = id,
                    avatar = AvatarFromJSON(JSONExtracting.asJSONObject(json, "Avatar", JSONObject.Type.OBJECT)),
                    leaderboardTier = leaderboardTier,
                    timestamp = timeService.NowTicks()
                };


                // Save file versions above 14 throw; the Catch in Initialize logs this and yields
                // null.
                if (publicPlayerData.avatar.SaveFileVersion > 14L)
                {
                    throw new VersionMismatchException("Avatar more recent than client version: " + publicPlayerData.avatar.SaveFileVersion + "/" + 14L);
                }

                // A leaderboard display name overrides the one saved in the avatar.
                if (PlayerIdsToLeaderboardDisplayNames.ContainsKey(id))
                {
                    publicPlayerData.avatar.DisplayName.Value = PlayerIdsToLeaderboardDisplayNames[id];
                }

                return publicPlayerData;
            });
    }

    Avatar AvatarFromJSON(JSONObject json)
    {
        // The Avatar field holds an escaped JSON string under "Value", and a missing Value gives
        // an empty string.
        var serialized = JSONExtracting.asString(json, "Value", () => string.Empty).JSONUnescape();
        var asJson = JSONObject.Create(serialized);
        return Avatar.JSONToAvatar(asJson);
    }
}
