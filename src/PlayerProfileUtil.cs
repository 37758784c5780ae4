/*
 * Owns the current profile and moves it between memory, disk and the network. Loading tries the
 * main save and then the fallback files in a fixed order. If none loads, it builds a fresh player,
 * then runs post-load checks and fires a load event on the app bus. Saving writes through a temp
 * file that is read back and compared before it rotates the main save into two backups. Replacing
 * Profile disposes the old instance and moves the app bus link to the new one.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using raksha;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.network;
using SpaceApe.Logger;
using UnityEngine;

public class PlayerProfileUtil
{
    /// <summary>
    /// Each path is appended to Unity's persistent data path, which is why each starts with a
    /// slash.
    /// </summary>
    public const string UserProfilePath = "/UserProfile.sav";
    public const string UserProfileTempPath = "/UserProfile.sav.temp";
    public const string UserProfileBackupPath = "/UserProfileAlt.sav";
    public const string UserProfileBackup2Path = "/UserProfileAlt2.sav";

    private PlayerProfile _profile;
    public bool NeedsSaving;
    public bool NeedsSending;
    private readonly com.torvinex.eventbus.EventBus appBus;

    public PlayerProfileUtil(com.torvinex.eventbus.EventBus masterBus)
    {
        this.appBus = masterBus;
    }

    public PlayerProfile Profile
    {
        get => _profile;
        private set
        {
            // The old profile is disposed and unlinked before the new one is linked, so the app
            // bus is linked to one profile bus at a time.
            if (_profile != null)
            {
                _profile.Dispose();
                _profile.eventBus.RemoveChildBusListener(appBus);
            }

            _profile = value;

            if (_profile != null)
                _profile.eventBus.AddChildBusListener(appBus);
        }
    }

    /// <summary>
    /// Assumes Profile is not null.
    /// </summary>
    public void SaveAndSend(IProfileAttachedCommand cmd = null)
    {
        Logger.InfoCh("save", "PlayerProfileUtil.SaveAndSend with cmd=", cmd);
        appBus.Fire(new SaveEvent {profile = Profile});
        Profile.EventBus.Fire(new CheckCounters {Source = "OnProfileSave"});

        if (Profile.IsReadyToSendToServer())
        {
            // The copy sent to the server is built before SendId is raised and before Version is
            // updated, while the disk copy below is built after both. A SendId of 5 is sent as 5
            // and saved as 6.
            var userProfileTO = Profile.PopulateToTO();

            Profile.SendId++;

            if (cmd == null)
                cmd = new UpdateProfileAuditCommand();

            cmd.SetProfile(userProfileTO);

            if (NeedsSending)
            {
                App.Instance.Network.MarkProfileForInstantSend();
            }

            // NeedsSending is cleared only when a send is queued. A profile that is not ready
            // keeps the flag.
            App.Instance.Network.EnqueueRequest(cmd, true);
            NeedsSending = false;
        }

        var configData = GameConfigHandler.Instance.Data.GlobalConfig;
        if (Profile.Version < configData.SaveVersion)
        {
            Profile.Version = configData.SaveVersion;
        }

        var userProfile = Profile.PopulateToTO();
        SaveProfile(userProfile);
        // NeedsSaving is cleared even when SuperSafeSave logs a failure.
        NeedsSaving = false;
    }

    public static void SaveProfile(UserProfileTO toSave)
    {
        var bytes = ProtoOutput.ToBytes(toSave);
        SuperSafeSave(bytes);
    }

    /// <summary>
    /// On success the files shift one step: the old backup becomes the second backup, the old main
    /// save becomes the backup, and the new bytes become the main save.
    /// </summary>
    private static void SuperSafeSave(byte[] saveBytes)
    {
        if (saveBytes == null || saveBytes.Length == 0)
        {
            Logger.ErrorCh("save", 26, 
                "Saving profile, but got null or len 0 back from the ToBytes conversion.");
            return;
        }

        try
        {
            var localBackupPath = Application.persistentDataPath + UserProfileBackupPath;
            var localBackupPath2 = Application.persistentDataPath + UserProfileBackup2Path;
            var localSavePath = Application.persistentDataPath + UserProfilePath;
            var localTempPath = Application.persistentDataPath + UserProfileTempPath;

            File.WriteAllBytes(localTempPath, saveBytes);
            var bytesAfterSave = File.ReadAllBytes(localTempPath);
            // The bytes are read back and compared before any existing save is touched, so a bad
            // write leaves the older files as they were.
            if (saveBytes.SequenceEqual(bytesAfterSave))
            {
                if (File.Exists(localBackupPath))
                {
                    File.Copy(localBackupPath, localBackupPath2, true);
                }

                if (File.Exists(localSavePath))
                {
                    File.Replace(localTempPath, localSavePath, localBackupPath, true);
                }
                else
                {
                    // On a first save there is nothing to replace or back up, so the temp file is
                    // just renamed.
                    File.Move(localTempPath, localSavePath);
                }
            }
            else
            {
                // On a mismatch the temp file stays in place, and LoadFromDisk tries it last.
                var expectedStr = Encoding.UTF8.GetString(saveBytes);
                var reloadedStr = Encoding.UTF8.GetString(bytesAfterSave);

                Logger.ErrorCh("save", 26, "Reading back the saved bytes readLength=",
                    bytesAfterSave.Length, " was not the same as what we savedLength=", saveBytes.Length, 
                    "\n saved=",expectedStr, "\n reloaded=",reloadedStr);
            }
        }
        catch (Exception e)
        {
            var badContent = Encoding.UTF8.GetString(saveBytes);
            Logger.ErrorCh("save", 26, 
                "Exception thrown when saving profile: ", e, " savedLength=", saveBytes.Length, 
                " save content: "+badContent);
        }

    }

    /// <summary>
    /// Does not run PostLoadProfileChecks or fire a load event; the callers do both. MarkDirty
    /// takes effect here because Profile is already assigned.
    /// </summary>
    public void CreateNewPlayer()
    {
        var userProfileToNew = NewPlayerUtil.CreateFreshProfileTo(GameConfigHandler.Instance);
        Profile = new PlayerProfile();
        Profile.PopulateFromTO(userProfileToNew);
        Profile.MarkDirty();
    }

    /// <summary>
    /// Files are tried in this order: main, first backup, second backup, temp. The first one that
    /// parses and passes validation wins.
    /// </summary>
    public void LoadFromDisk()
    {
        var loaded = TryLoadProfile(Application.persistentDataPath + UserProfilePath);
        if (!loaded)
        {
            loaded = TryLoadProfile(Application.persistentDataPath + UserProfileBackupPath);
        }
        if (!loaded)
        {
            loaded = TryLoadProfile(Application.persistentDataPath + UserProfileBackup2Path);
        }
        if (!loaded)
        {
            loaded = TryLoadProfile(Application.persistentDataPath + UserProfileTempPath);
        }

        // Every failed attempt sets Profile to null, so null here means no file loaded.
        if (Profile == null)
        {
            CreateNewPlayer();
        }

        Profile.PostLoadProfileChecks();
        appBus.Fire(new LoadEvent {profile = Profile});
    }

    private bool TryLoadProfile(string saveFileName)
    {
        var loaded = false;
        var fileExists = File.Exists(saveFileName);
        if (fileExists)
        {
            try
            {
                var bytes = File.ReadAllBytes(saveFileName);
                var snapshot = ProtoInput.FromBytes<UserProfileTO>(bytes, null);
                // Assigned before it is populated, so each attempt disposes the previous instance.
                Profile = new PlayerProfile();

                if (!Profile.PopulateFromTO(snapshot))
                {
                    Logger.ErrorCh("save", 26, 
                        "Loaded save file, but failed to populate from ProfileTO. saveLength=", bytes.Length, 
                        " saveFileName=", saveFileName);
                    Profile = null;
                }
                else
                {
                    loaded = true;
                    Logger.InfoCh("save", "Profile loaded from " + Path.GetFileName(saveFileName) + ", localClide="
                        + snapshot.LocalClide + " name=" + snapshot.Name + " saved at "
                        + DateUtils.UnixSecondsToDateTime(snapshot.LastSaveSecs).ToString("u") + " level="
                        + Profile.Resources.Level + " missions=" + Profile.Missions.ActiveMissionCount);
                }
            }
            catch (Exception ex)
            {
                Profile = null;
                Logger.ErrorCh("save", 26, "Error while loading saved game. ", ex,
                    "saveFileName=",saveFileName);
            }
        }

        return loaded;
    }


    /// <summary>
    /// A null or invalid object falls back to a fresh player. The profile loaded, or the
    /// fallback, is then written to disk.
    /// </summary>
    public void LoadFromNetwork(UserProfileTO profileTO)
    {
        // A null object reaches PopulateFromTO, which rejects it without throwing.
        Logger.WarnCh("save", "Loading a profile from network: loadingProfileName=", profileTO?.Name);
        Profile = new PlayerProfile();
        if (!Profile.PopulateFromTO(profileTO))
        {
            Logger.ErrorCh("save", 25,
                "Tried to load profile from network, but failed to populate from ProfileTO:", profileTO);
            Profile = null;
        }

        if (Profile == null)
        {
            CreateNewPlayer();
        }

        Profile.PostLoadProfileChecks();
        // Writes straight to disk, so the network profile replaces the local save without waiting
        // for NeedsSaving.
        SaveProfile(Profile.PopulateToTO());
        appBus.Fire(new LoadEvent {profile = Profile});
    }

    /// <summary>
    /// Disposes the current profile and unlinks it. CreateNewPlayerIfNeeded can then build a fresh
    /// one.
    /// </summary>
    public void ReplaceProfileForRecovery()
    {
        Profile = null;
    }

    public void CreateNewPlayerIfNeeded()
    {
        if (Profile == null)
        {
            CreateNewPlayer();
            Profile.PostLoadProfileChecks();
            appBus.Fire(new LoadEvent {profile = Profile});
        }
    }

    private void CreateAutoPlayProfile()
    {
        var userProfileToNew = NewPlayerUtil.CreateFreshProfileTo(GameConfigHandler.Instance);
        Profile = new PlayerProfile();
        Profile.PopulateFromTO(userProfileToNew);
        Profile.MarkDirty();
        // The name is set after MarkDirty. It carries a random seven-digit suffix from 1000000 to
        // 9999998, because Range's upper bound is exclusive for integers.
        Profile.Name = "AutoPlay_" + UnityEngine.Random.Range(1000000, 9999999);
        Profile.PostLoadProfileChecks();
        appBus.Fire(new LoadEvent {profile = Profile});
    }
}
