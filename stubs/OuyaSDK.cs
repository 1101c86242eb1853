// Stand-in for OuyaSDK (the OUYA console and store plugin): not an OUYA unless the host or a test says so; a billing service that always answers unpaid.
using System;
using System.Collections.Generic;

public class OuyaSDK
{
    public interface IMenuButtonUpListener { void OuyaMenuButtonUp(); }
    public interface IMenuAppearingListener { void OuyaMenuAppearing(); }
    public interface IPauseListener { void OuyaOnPause(); }
    public interface IResumeListener { void OuyaOnResume(); }

    public interface IPurchaseListener
    {
        void OuyaPurchaseOnSuccess(Product product);
        void OuyaPurchaseOnFailure(int errorCode, String errorMessage);
        void OuyaPurchaseOnCancel();
    }

    public interface IGetProductsListener
    {
        void OuyaGetProductsOnSuccess(List<Product> products);
        void OuyaGetProductsOnFailure(int errorCode, String errorMessage);
        void OuyaGetProductsOnCancel();
    }

    public class Purchasable
    {
        public readonly string identifier;
        public Purchasable(string identifier) { this.identifier = identifier; }
    }

    public class Product
    {
        readonly string identifier;
        readonly int priceInCents;
        public Product(string identifier, int priceInCents) { this.identifier = identifier; this.priceInCents = priceInCents; }
        public string getIdentifier() { return identifier; }
        public int getPriceInCents() { return priceInCents; }
    }

    public static bool runningOnOuya;
    public static readonly List<Product> storeProducts = new List<Product>();

    public static readonly List<IMenuButtonUpListener> menuButtonUpListeners = new List<IMenuButtonUpListener>();
    public static readonly List<IMenuAppearingListener> menuAppearingListeners = new List<IMenuAppearingListener>();
    public static readonly List<IPauseListener> pauseListeners = new List<IPauseListener>();
    public static readonly List<IResumeListener> resumeListeners = new List<IResumeListener>();
    public static readonly List<IPurchaseListener> purchaseListeners = new List<IPurchaseListener>();
    public static readonly List<IGetProductsListener> getProductsListeners = new List<IGetProductsListener>();

    /// <summary>
    /// Gives back the settable runningOnOuya field, which starts false, instead of asking the
    /// device the way the OUYA plugin does.
    /// </summary>
    public static bool IsOUYA() { return runningOnOuya; }
    /// <summary>
    /// Always true in this stub, whether or not anything was set up.
    /// </summary>
    public static bool isIAPInitComplete() { return true; }

    public static void registerMenuButtonUpListener(IMenuButtonUpListener l) { if (!menuButtonUpListeners.Contains(l)) menuButtonUpListeners.Add(l); }
    public static void unregisterMenuButtonUpListener(IMenuButtonUpListener l) { menuButtonUpListeners.Remove(l); }
    public static void registerMenuAppearingListener(IMenuAppearingListener l) { if (!menuAppearingListeners.Contains(l)) menuAppearingListeners.Add(l); }
    public static void unregisterMenuAppearingListener(IMenuAppearingListener l) { menuAppearingListeners.Remove(l); }
    public static void registerPauseListener(IPauseListener l) { if (!pauseListeners.Contains(l)) pauseListeners.Add(l); }
    public static void unregisterPauseListener(IPauseListener l) { pauseListeners.Remove(l); }
    public static void registerResumeListener(IResumeListener l) { if (!resumeListeners.Contains(l)) resumeListeners.Add(l); }
    public static void unregisterResumeListener(IResumeListener l) { resumeListeners.Remove(l); }
    public static void registerPurchaseListener(IPurchaseListener l) { if (!purchaseListeners.Contains(l)) purchaseListeners.Add(l); }
    public static void unregisterPurchaseListener(IPurchaseListener l) { purchaseListeners.Remove(l); }
    public static void registerGetProductsListener(IGetProductsListener l) { if (!getProductsListeners.Contains(l)) getProductsListeners.Add(l); }
    public static void unregisterGetProductsListener(IGetProductsListener l) { getProductsListeners.Remove(l); }

    // The store never takes payment here: every purchase is answered unpaid.
    public static void requestPurchase(Purchasable purchasable)
    {
        // The listeners are answered right away, inside this call, rather than later when the
        // store replies.
        foreach (IPurchaseListener l in purchaseListeners.ToArray())
            l.OuyaPurchaseOnFailure(-1, "Purchase not paid: there is no billing service");
    }

    // Only a test calls this: a purchase that went through.
    public static void purchaseSucceededForTest(Product product)
    {
        foreach (IPurchaseListener l in purchaseListeners.ToArray())
            l.OuyaPurchaseOnSuccess(product);
    }

    public static void requestProductList(List<Purchasable> purchasables)
    {
        // Products come only from the storeProducts list the host or a test fills, matched by
        // identifier, and the answer is given inside this call.
        List<Product> found = storeProducts.FindAll(p => purchasables.Exists(q => q.identifier == p.getIdentifier()));
        foreach (IGetProductsListener l in getProductsListeners.ToArray())
        {
            if (found.Count > 0) l.OuyaGetProductsOnSuccess(new List<Product>(found));
            else l.OuyaGetProductsOnFailure(-1, "No such product in the store");
        }
    }
}
