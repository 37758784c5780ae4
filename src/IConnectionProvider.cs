/*
 * Connects using a login config and reports the outcome through a LoginResult callback.
 */
using System;

public interface IConnectionProvider {
    void Connect(LoginConfig loginConfig, Action<LoginResult> loginCallback);
}
