/*
 * Serializable coupon claim request: user id and the coupon code.
 */
using System;
[Serializable]
public class ClaimCouponData
{
    public string userId;
    public string couponCode;
}
