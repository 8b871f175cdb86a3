/*
 * Shows the current co-star on the HUD. The runner's active flag switches between an active and an
 * inactive panel, the player's co-star timer is shown as text, and the co-star's name drives the
 * face image. When the runner reports inactive, the player's current co-star name is cleared, and
 * that change flows back through the name subscription and blanks the face. Faces load
 * asynchronously by name, and each texture goes onto a fresh copy of the image's material. Every
 * subscription is tied to this component's lifetime through AddTo.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Zenject;

public class CoStarManager : MonoBehaviour
{
    [Inject]
    private PlayerData player;

    [Inject]
    private UIState uiState;

    [Inject]
    private AvatarAssetManager avatarAssetManager;

    [Inject]
    GameSettings settings;

    [Inject]
    AvatarRenderService avatarRenderService;

    [Inject]
    CoStarRunner coStarRunner;

    [SerializeField]
    GameObject CoStarActive;

    [SerializeField]
    GameObject CoStarInActive;

    [SerializeField]
    Text CoStarTimerText;

    [SerializeField]
    Image CoStarFace;

    /// <summary>
    /// The last material copy made by SetCoStarTexture, kept so it can be destroyed when the next
    /// copy replaces it.
    /// </summary>
    Material coStarMaterial;

    void Start()
    {
        bindCostar();

        // Rounds up, so 4.2 seconds left is formatted as 5.
        player.CoStarTimer.Select(t => HudManager.formatSeconds(Mathf.Ceil(t)))
          .SubscribeToText(CoStarTimerText)
          .AddTo(this);
    }

    private void bindCostar()
    {
        coStarRunner.CoStarActive
            .SubscribeToActive(CoStarActive)
            .AddTo(this);

        coStarRunner.CoStarActive
            .Select(a => !a)
            .SubscribeToActive(CoStarInActive)
            .AddTo(this);

        // Clearing the name re-enters SetupCoStarFace with an empty string, which sets a null
        // texture.
        coStarRunner.CoStarActive
            .Where(a => !a)
            .Subscribe(_ => player.CurrentCoStar.Value = string.Empty)
            .AddTo(this);

        player.CurrentCoStar
            .Subscribe(SetupCoStarFace)
            .AddTo(this);
    }

    private void SetupCoStarFace(string costarName)
    {
        if (!string.IsNullOrEmpty(costarName))
        {
            avatarRenderService.GetTextureForNPCAgentAsync(costarName, null, (Texture tx) =>
            {
                // A later co-star may have replaced this one by then.
                if (player.CurrentCoStar.Value == costarName)
                {
                    SetCoStarTexture(tx);
                }
            });
        }
        else
        {
            SetCoStarTexture(null);
        }
    }

    private void SetCoStarTexture(Texture tex)
    {
        // Works on a copy so the image's original material is never changed by SetTexture.
        Material newMat = new Material(CoStarFace.material);
        newMat.SetTexture("_MainTex", tex);
        Destroy(coStarMaterial);
        CoStarFace.material = coStarMaterial = newMat;
    }
}
