/*
 * Profile component tracking which vehicle bodies are unlocked, with unlock and lock operations;
 * unlocking takes an OpTypes that defaults to Real.
 */
using System;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model.profile;

public interface IPlayerBodies : IProfileComponent, IDisposable {
    PlayerBodies.UnlockBodyResult UnlockBody(VehicleBodyConfig body, OpTypes op = OpTypes.Real);
    bool IsBodyUnlocked(VehicleBodyConfig skin);
    void LockVehicle(VehicleBodyConfig body);
}
