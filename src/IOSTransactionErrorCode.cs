/*
 * Transaction error codes numbered 0 to 8; SKErrorNone is last, so the default value is
 * SKErrorUnknown, not SKErrorNone.
 */
using UnityEngine;

public enum IOSTransactionErrorCode  {
	SKErrorUnknown,
	SKErrorClientInvalid,
	SKErrorPaymentCanceled,
	SKErrorPaymentInvalid,
	SKErrorPaymentNotAllowed,
	SKErrorStoreProductNotAvailable,
	SKErrorPaymentNoPurchasesToRestore,
	SKErrorPaymentServiceNotInitialized,
	SKErrorNone
}
