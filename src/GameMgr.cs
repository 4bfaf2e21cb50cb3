/*
 * On Awake, registers itself as the static instance and gives the static CompositeErrorReporter a
 * game-info service and a JSON serializer. It also builds the store and app-config services that
 * RateApp is constructed with. Start then enables error reporting in the editor on the
 * CompositeErrorReporter found on m_LogHandlers. Awake must run first, because the reporter's
 * static services are set there.
 */
using UnityEngine;

using VALROVIA.CrashLog;
using VALROVIA.Persistence;
using VALROVIA.Store;

public class GameMgr : MonoBehaviour
{
    [SerializeField]
    private GameObject m_LogHandlers = null;

    private IGameInfoService GameInfoService;

    private ISerializor<string> JsonSerializor;
    
    public RateApp m_RateApp;

    private IStoreService m_StoreService;

    private IAppConfigService m_AppConfService;

    // Use this for initialization
    void Awake()
    {
        m_Instance = this;

        GameInfoService = new GameInfoService();
        JsonSerializor = new JsonSerializor();

        CompositeErrorReporter.GameInfoServiceInstance = GameInfoService;
        CompositeErrorReporter.SerializorInstance = JsonSerializor;

        m_StoreService = new VALROVIA.Store.StoreService();
        m_AppConfService = new VALROVIA.Store.AppConfigService();
        m_RateApp = new RateApp(m_StoreService, m_AppConfService);
    }

    // Use this for initialization
    void Start()
    {
        m_LogHandlers.GetComponent<CompositeErrorReporter>().enabledInEditor = true;
    }

    public static GameMgr m_Instance = null;
}
