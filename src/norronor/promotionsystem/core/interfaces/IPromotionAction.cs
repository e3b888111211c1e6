/*
 * Configurable promotion action: it is set up from a configuration object, its state can be read
 * and restored as an untyped object, and it is run or asked for data through an
 * IPromotionActionDelegate.
 */
namespace norronor.promotionsystem.core.interfaces
{
    public interface IPromotionAction : haxe.lang.IHxObject
    {
        /// <summary>
        /// Returns an IPromotionAction built from configuration, whereas initWithConfiguration
        /// returns nothing and applies the configuration to this instance.
        /// </summary>
        norronor.promotionsystem.core.interfaces.IPromotionAction getActionFromConfiguration(object configuration);

        void initWithConfiguration(object configuration);

        void reset();

        object getState();

        void setState(object state);

        void run(norronor.promotionsystem.core.interfaces.IPromotionActionDelegate @delegate);

        void getData(norronor.promotionsystem.core.interfaces.IPromotionActionDelegate @delegate);
    }
}
