/*
 * Encrypts and decrypts strings, taking one string and returning one.
 */
using System;

namespace DeliveryNoteWebService.Common.Security {
  public interface IEnigma {
    String EncryptString(String value);
    String DecryptString(String value);
  }
}
