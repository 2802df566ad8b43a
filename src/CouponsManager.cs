using System.Collections.Generic;
using UnityEngine;
using RC;
using RC.UI;
/// <summary>
/// Менеджер купонов.
/// Каждый купон представлен моделью DataItem.Coupon.
/// Как только возникает необходимость в получении купона (через делинкинг или из консоли),
/// CouponsManager проверяет был ли купон ранее использован. 
/// Если такой купон был найден, то поведение определяется по следующему сценарию:
/// 1. Если купон отработал свои данные после использования, то вызывается колбэк обработчик, где описывается работа купона.
///     Например: если купон предоставлял отлоаренное количество ресурсов, то на данной стадии подготавливается секторный колбэк, событие отложенной награды.
///     Когда теперь отложенное событие стартует, игрок получит текстуру и колбэк на основании которого будет дана награда.
/// 2. Если купон еще находится в неактивном состоянии, то CouponsManager запрашивает сервер, находится ли купон в списке действительных.
///     В случае положительного ответа, запускается механика действия с купоном, через колбэк.
///     А в случае ошибки (купон отсутсвует) - оповещает игрока сообщением, что делает предложенный купон неактуальным.
/// ! Все купоны xml храняться в облаке! Загружаются пер сессионно.
/// </summary>
public class CouponsManager : BaseSDKManager
{
    #region definition

    public const string COUPON_SERVER = "https://coupons.example/v2/";
    private const string SERVER_PREFIX = "coupon?id=";

    /// <summary>
    /// The coupon most recently passed to ActivateCoupon. Server replies are matched to their own
    /// coupon through pendingCoupons.
    /// </summary>
    private RC.DataItem.Coupon activeCoupon;

    private Dictionary<RC.WWWPost, RC.DataItem.Coupon> pendingCoupons = new Dictionary<RC.WWWPost, RC.DataItem.Coupon>();

    private static CouponsManager instanceCache;
    #endregion

    #region Constructors

    private CouponsManager ()
    {   
    }
    #endregion

    #region Properities
    public static CouponsManager Instance {
        get { return instanceCache; }
    }

    /// <summary>
    /// Becomes false again after OnDisable.
    /// </summary>
    public static bool WasInit
    {
        get 
        {
            if (Instance != null && Instance.InitWasSuccess)
                return true;
            return false;
        }
    }
    #endregion

    #region Controllers

    /// <summary>
    /// Only the first call clones the given component and later calls are ignored. Instance stays
    /// null until this runs, and DeepLinkingHandler waits on that.
    /// </summary>
    public static void Init (CouponsManager couponsManager)
    {
        if (instanceCache == null)
        {
            CouponsManager newCouponsManager = Component.Instantiate(couponsManager) as CouponsManager;
            instanceCache = newCouponsManager;
            Instance.InitCouponsManager();
        }
    }

    #endregion

    #region Object events
    void OnDisable()
    {
        InitWasSuccess = false;
    }
    #endregion

    #region Coupons
    /// <summary>
    /// Инициализация CouponsManager
    /// </summary>
    public void InitCouponsManager()
    {
        if (SplashDevMenu.isLogDebugInfo) Debug.Log ("CouponsManager.InitCouponsManager");
        // Keeps the manager and its pending coupon work alive across scene loads.
        DontDestroyOnLoad(gameObject);
        InitWasSuccess = true;
    }

    /// <summary>
    /// Активация купона.
    /// 1. Создаем новую модель на основании данных купона.
    /// Предварительно испольуя id, запрашиваем сервер cдоступностью купона.
    /// Сервер, если купон активен, вернёт xml описывающее механику использования.
    /// 2. При положительном ответе - инициализируем механику активации использования.
    /// 3. В случае ошибки, информируем игрока сообщением об ошибке.
    /// Все xml купонов хранятся в облаке.
    /// </summary>
    /// <param name="couponID">Купонный id, предварительно проверить, что couponID не <null> ипустой.</param>
    public void ActivateCoupon (string couponID)
    {
        if (SplashDevMenu.isLogDebugInfo) Debug.Log ("CouponsManager.ActivateCoupon : " + couponID);

        activeCoupon = new RC.DataItem.Coupon(couponID);
        // A used coupon is answered locally without a server request.
        if (activeCoupon.IsUsed)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log ("CouponsManager.ActivateCoupon : Coupon is used: " + couponID);
            couponCallbackReaction (activeCoupon);
            return;
        }

        // The id is percent-escaped so characters such as & or ? cannot change the query. For
        // example, "a b" becomes "a%20b".
        string url = COUPON_SERVER + SERVER_PREFIX + System.Uri.EscapeDataString(couponID);
        RC.WWWPost post = RC.WWWManager.Instance.NewPOSTRequest(url, new Dictionary<string, string>(), new Dictionary<string, string>());
        // Subscribing after the request is created is still in time. The request starts no earlier
        // than the next Update and waits for the end of a frame.
        pendingCoupons[post] = activeCoupon;
        post.WWWResponse += wwwResponseCallbackCouponServer;
        post.WWWResponseWithError += wwwResponseErrorCallback;
    }
    #endregion

    #region Callback reating

    /// <summary>
    /// Коллбэк для ответа от сервера с данными купона:
    /// 1. Отключаем данные колбэки
    /// 2. Передаём данные купону и применяем его
    /// </summary>
    private void wwwResponseCallbackCouponServer (RC.WWWPost post, WWW www, Dictionary<string, string> specialData)
    {
        // Unsubscribe first, because the post returns to the pool and can be reused by other
        // callers.
        post.WWWResponse -= wwwResponseCallbackCouponServer;
        post.WWWResponseWithError -= wwwResponseErrorCallback;
        RC.DataItem.Coupon coupon;
        if (!pendingCoupons.TryGetValue(post, out coupon)) return;
        pendingCoupons.Remove(post);
        coupon.AddData(www.text);
        // Subscribed before Apply so that a reaction raised during Apply is not missed.
        coupon.CallbackReaction += couponCallbackReaction;
        coupon.Apply();
    }

    private void wwwResponseErrorCallback (RC.WWWPost post, WWW www, Dictionary<string, string> specialData)
    {
        post.WWWResponse -= wwwResponseCallbackCouponServer;
        post.WWWResponseWithError -= wwwResponseErrorCallback;
        pendingCoupons.Remove(post);
        // This handler runs only after every attempt has failed, and that path is reached only
        // when error is non-empty.
        if (!string.IsNullOrEmpty(www.error))
        {
            RC.UI.MessageBox.Message = TextPresets.Coupon_expired;
        }
    }

    /// <summary>
    /// Коллбэк начала использования купона
    /// Если купон УЖЕ использован - отправит сообщение со своими данными.
    /// Если купон на сервере активен, то получив данные от сервера, проинициализет купон в подходящее состояние.
    /// И этот коллбэк отправит участнику сообщение (например: можно показать размер предоставленной награды, которая будет проинициализирована при первом входе в игру)
    /// </summary>
    /// <param name="coupon">Coupon <RC.DataItem.Coupon>.</param>
    private void couponCallbackReaction( RC.DataItem.Coupon coupon)
    {
        // Detach so the handler runs at most once per subscription.
        if (coupon.CallbackReaction != null) coupon.CallbackReaction -= couponCallbackReaction;
        if (coupon.IsUsed)
        {
            RC.UI.MessageBox.Message = coupon.Message;
            if (SplashDevMenu.isLogDebugInfo) Debug.Log ("CouponsManager.couponCallbackReaction : Coupon is used: " + coupon.ID);
        }
        else
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log ("CouponsManager.couponCallbackReaction : coupon.State: " + coupon.State);
            switch (coupon.State)
            {
                // Used after applying means the reward is handed to SplashCouponReward. Every
                // other state only shows the coupon's message.
                case  RC.DataItem.Coupon.CouponState.used:
                    if (SplashDevMenu.isLogDebugInfo) Debug.Log ("CouponsManager.couponCallbackReaction : sendCongratulationsMessage: " + coupon.CouponData);
                    SplashCouponReward.ActiveCoupon = coupon;

                break;
                default:  
                    RC.UI.MessageBox.Message = coupon.Message;
                break;
            }
        }
    }
    #endregion

}
