using UnityEngine;
// Структура таких данных, как ускорение, скорость и позиция.
public struct Kinematics
{
    public Vector3 m_Position;
    public Vector3 m_Velocity;
    public Vector3 m_Acceleration;
    public Vector3 m_MaxVelocity;
    public Vector3 m_MaxAcceleration;
    // Инициализирует все компоненты.
    public void Init()
    {
        m_Acceleration = Vector3.zero;
        m_Velocity = Vector3.zero;
        m_Position = Vector3.zero;
        m_MaxVelocity = Vector3.zero;
        m_MaxAcceleration = Vector3.zero;
    }
    // Обновляет скорость, положение и ускорение, основываясь на
    // новой позиции и моменте времени.
    public void UpdatePosition(Vector3 position, float deltaTime)
    {
        // Finite differences: 2 units in 0.5 s give velocity 4. deltaTime must be nonzero. The
        // first update after Init measures from the origin.
        Vector3 newVelocity = (position - m_Position) / deltaTime;
        m_Acceleration = (newVelocity - m_Velocity) / deltaTime;
        m_Velocity = newVelocity;
        m_Position = position;
    }
}
