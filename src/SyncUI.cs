/*
 * Dialog for choosing between local and cloud progress when an account conflict is reported. It
 * activates itself on each SocialAccountConflict notification, and OnEnable then fills in play
 * time and followers for both sides. Choosing local resolves at once with the local data. Choosing
 * social first relinks the device and resolves only after the relink emits.
 */
using System;
using Zenject;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class SyncUI : MonoBehaviour
{
    [Inject]
    private AccountLinkService accountLinkService;

    [Inject]
    private PlayFabClient playFabClient;

    public HudManager hudManager;
    public Text localPlayTime;
    public Text localFollowers;

    public Text cloudPlayTime;
    public Text cloudFollowers;

    SocialPlatform conflictingPlatform;


    [Inject]
    public void Init()
    {
        accountLinkService.SocialAccountConflict
            .Subscribe(_ =>
            {
                gameObject.SetActive(true);
            })
            .AddTo(this);
    }

    public void ChooseLocalProgress()
    {
        // SetValueAndForceNotify notifies even when ResolvedAccount already holds this value.
        accountLinkService.ResolvedAccount.SetValueAndForceNotify(accountLinkService.SocialAccountConflict.Value.LocalData);
        gameObject.SetActive(false);
    }

    public void ChooseSocialServiceProgress()
    {
        // The dialog stays open until the relink emits.
        playFabClient.RelinkDeviceToSocial(accountLinkService.SocialAccountConflict.Value.SocialData)
            .Subscribe(_ =>
            {
                accountLinkService.ResolvedAccount.SetValueAndForceNotify(accountLinkService.SocialAccountConflict.Value.SocialData);
                gameObject.SetActive(false);
            })
            .AddTo(this);
    }

    void OnEnable()
    {
        // Reads the conflict that is current at activation, which Init sets up by activating only
        // after a conflict arrives.
        var conflict = accountLinkService.SocialAccountConflict.Value;
        localPlayTime.text = HudManager.formatSeconds(conflict.LocalData.PlayTime);
        localFollowers.text = conflict.LocalData.Followers.ToString();
        cloudPlayTime.text = HudManager.formatSeconds(conflict.SocialData.PlayTime);
        cloudFollowers.text = conflict.SocialData.Followers.ToString();
    }
}
