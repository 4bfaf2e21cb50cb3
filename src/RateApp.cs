/*
 * Thin facade over an IStoreService. The rate check and rate dialog use the app configuration from
 * IAppConfigService, while the buy check and buy dialog use whatever app the caller passes.
 */
using VALROVIA.Store;

public class RateApp
{
	private IStoreService m_StoreService;
	private IAppConfigService m_AppConfService;

	public RateApp(IStoreService _stS, IAppConfigService _iAppS)
	{
		m_StoreService = _stS;
		m_AppConfService = _iAppS;
	}

	public bool CanShowRateApp()
	{
		return m_StoreService.IsOnStore(m_AppConfService.GetAppConfig());
	}

	public bool CanBuyApp(IApp _App)
	{
		return m_StoreService.IsOnStore(_App);
	}

	public void OpenRateDialog()
	{
		m_StoreService.OpenRateDialog(m_AppConfService.GetAppConfig());
	}

	public void OpenBuyAppDialog(IApp _App)
	{
		m_StoreService.OpenBuyAppDialog(_App);
	}
}
