using CyveNix;
using CyveNix.Components;
using CyveNix.Components.HaxeImplementation;

public class GolfPromoContainer : PromoSystemContainer
{
    public GolfPromoContainer(PromoSystemManager.RawConfigurationData configuration, PromoSystemContainerListener listener, PromoBundlesDownloader bundlesDownloader)
        : base(configuration, listener, bundlesDownloader)
    {
    }

    protected override PromoSystem CreateNewPromoSystemInstance()
    {
        return new HaxePromoSystem(promoSystemId, configurationString, actionDelegate, persistenceDelegate, dataAccess);
    }

    protected override PromoActionDelegate CreateNewActionDelegateInstance()
    {
        return new GolfPromoActionDelegate();
    }

    protected override PromoPersistenceDelegate CreateNewPersistenceDelegateInstance()
    {
        return new GolfPromoPersistenceDelegate(promoSystemId);
    }

    protected override PromoDataAccess CreateNewDataAccessInstance()
    {
        return new GolfPromoDataAccess();
    }

    protected override PromoBundlesInstantiation CreateNewBundlesInstantiation()
    {
        return new GolfPromoBundlesInstantiation();
    }
}
