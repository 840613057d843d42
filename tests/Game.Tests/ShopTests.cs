/*
 * Walks through the shop via GameRun: product tiles on both tabs, failing purchases of a product
 * and an offer, paid purchases with PurchasingStandIn.PurchasesSucceed switched on, and coupon
 * entry. A failed purchase leaves chips, tickets and TotalMoneySpend unchanged; a paid one credits
 * its pack and adds its configured price. PurchasesSucceed is static, so it is set back in finally
 * and the tests after it again see purchases fail.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The shop, offers and coupons (billing answers unpaid; the coupon check stays in force).</summary>
[Collection("game")]
public class ShopTests
{
    static string[] ShownPrices()
    {
        // Only tiles that are active and enabled count, so hidden tiles do not add to the count: 6
        // on the chips tab and 5 on the tickets tab.
        return Object.FindObjectsOfType<ShopProductUI>().Where(p => p.isActiveAndEnabled).Select(p => p.priceText.text).ToArray();
    }

    [Fact]
    public void TheShopShowsBothTabsWithPricesAndPurchasesAndOffersEndUnpaid()
    {
        using var run = new GameRun();
        run.Wait(30);
        // Recorded before any purchase so that the end of the test can show that nothing was
        // credited.
        long chips = PlayerManager.Instance.UserChips;
        run.Tap("ChipsHUDButton.OnClick");
        run.Wait(1);
        Assert.True(MenuManager.Instance.MenuOpen("ShopMenu"));
        Assert.Equal(6, ShownPrices().Length);
        Assert.All(ShownPrices(), p => Assert.NotEmpty(p));
        run.Tap("TicketsTab");
        Assert.Equal(5, ShownPrices().Length);

        // Product1 is a shown tile; with billing failing, the tap ends in a MessageMenu with the
        // purchase-failed text.
        run.Tap("Product1");
        run.Wait(1);
        Assert.True(MenuManager.Instance.MenuOpen("MessageMenu"));
        Assert.Contains(LanguageManager.GetText("PURCHASE_FAILED_MESSAGE"), run.Show());
        run.Tap("OkButton");
        run.Wait(1);
        Assert.False(MenuManager.Instance.MenuOpen("MessageMenu"));
        // The spin button beside the tabs opens the spin shop.
        Assert.Equal("tapped SpinShopButton", run.Tap("SpinShopButton"));
        run.Wait(1);
        Assert.True(MenuManager.Instance.MenuOpen("SpinShopMenu"));

        // An offer (the debug key activates the out-of-chips and out-of-tickets offers) opens and its purchase ends unpaid too.
        run.Key(KeyCode.F8);
        run.Wait(2);
        Assert.True(MenuManager.Instance.MenuOpen("OfferMenu"));
        Assert.Equal(2, OfferManager.Instance.Data.activeOffers.Count);
        run.Tap("BuyButton");
        run.Wait(1);
        Assert.True(MenuManager.Instance.MenuOpen("MessageMenu"));
        // Two offers are still active after the failed buy, so an unpaid purchase does not use up
        // an offer.
        Assert.Equal(2, OfferManager.Instance.Data.activeOffers.Count);
        Assert.Equal(chips, PlayerManager.Instance.UserChips);
        Assert.Equal(0, PlayerManager.Instance.UserTickets);
        Assert.Equal(0f, ShopManager.Instance.TotalMoneySpend);
    }

    [Fact]
    public void APaidPurchaseCreditsItsPackAndCountsTheMoneySpent()
    {
        using var run = new GameRun();
        // Set after the run is created and undone in finally, so a failed assertion cannot leave
        // purchases succeeding.
        PurchasingStandIn.PurchasesSucceed = true;
        try
        {
            run.Wait(30);
            long chips = PlayerManager.Instance.UserChips;
            run.Tap("ChipsHUDButton.OnClick");
            run.Wait(1);
            // The first active tile is taken as the pack that Product1 buys; its index finds the
            // configured price.
            ShopProduct pack = Object.FindObjectsOfType<ShopProductUI>().First(p => p.isActiveAndEnabled).shopProduct;
            run.Tap("Product1");
            run.Wait(1);
            Assert.Equal(chips + pack.chips, PlayerManager.Instance.UserChips);
            float price = ShopManager.Instance.GetProductConfigList(ShopProductCurrencyType.CHIPS)[pack.index].price;
            Assert.Equal(price, ShopManager.Instance.TotalMoneySpend);

            run.Tap("TicketsTab");
            ShopProduct tickets = Object.FindObjectsOfType<ShopProductUI>().First(p => p.isActiveAndEnabled).shopProduct;
            run.Tap("Product1");
            run.Wait(1);
            Assert.Equal(tickets.tickets, PlayerManager.Instance.UserTickets);
            // Compared to three decimal places because two float prices are summed.
            Assert.Equal(price + ShopManager.Instance.GetProductConfigList(ShopProductCurrencyType.TICKET)[tickets.index].price,
                ShopManager.Instance.TotalMoneySpend, 3);
            // Counts both paid purchases, the chips pack and the tickets pack.
            Assert.Equal(2, ShopManager.Instance.GetProductBoughtAmount());
            // Any money spent turns the ads off.
            Assert.False(Singleton<AdManager>.Instance.AreAdsActivated);
            Assert.False(MenuManager.Instance.MenuOpen("MessageMenu"));
        }
        finally
        {
            PurchasingStandIn.PurchasesSucceed = false;
        }
    }

    [Fact]
    public void ATooShortCouponFailsItsLengthCheckAndAWellFormedOneIsRefusedAsInvalid()
    {
        using var run = new GameRun();
        run.Wait(30);
        long chips = PlayerManager.Instance.UserChips;
        run.Tap("HamburgerMenuRedeemButton.OnClick");
        run.Wait(1);
        Assert.True(MenuManager.Instance.MenuOpen("CouponMenu"));
        string refused = LanguageManager.GetText("REDEEM_FAILED_MESSAGE");

        // Too short: refused at once, before any request.
        run.Tap("InputField.set_text SHORT1");
        run.Tap("RedeemButton");
        // The refusal shows with no wait, so the length check runs before any request.
        Assert.True(MenuManager.Instance.MenuOpen("MessageMenu"));
        Assert.Contains(refused, run.Show());
        run.Tap("OkButton");
        run.Wait(1);
        Assert.False(MenuManager.Instance.MenuOpen("MessageMenu"));

        // Well formed: asked of the coupon server (here the loopback responder), whose answer carries no valid signature.
        run.Tap("InputField.set_text ABCDEFGHIJ");
        run.Tap("RedeemButton");
        // No message straight after the tap shows that the request is still pending; three seconds
        // later its refusal arrives.
        Assert.False(MenuManager.Instance.MenuOpen("MessageMenu"));
        run.Wait(3);
        Assert.True(MenuManager.Instance.MenuOpen("MessageMenu"));
        Assert.Contains(refused, run.Show());
        Assert.Equal(chips, PlayerManager.Instance.UserChips);
        // The refused coupon neither pays out nor leaves CouponData in the save.
        Assert.False(Singleton<SaveAndLoadProxy>.Instance.HasKey("CouponData"));
    }
}
