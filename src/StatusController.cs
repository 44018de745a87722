/*
 * Holds one fighter's health, magic, attack, spirit and experience, and the text that shows its
 * game over. Damage subtracts with no floor, so HP can go below zero, where IsDead holds. Healing
 * and magic stop at their maxima, and experience grows without bound.
 */
using System;
using UnityEngine;

public class StatusController : MonoBehaviour
{
    public float MaxHP = 100;
    public float currentHP = 100;
    public float MaxMP = 10;
    public float currentMP;
    public float Attack = 10;
    public int spirit;
    public double experience;
    public TextMoveFade gameOverText;

    public bool IsDead
    {
        get => currentHP <= 0;
    }

    public void GiveDamage(float damage)
    {
        currentHP -= damage;
    }

    public void AddHealth(float health)
    {
        currentHP = Math.Min(currentHP + health, MaxHP);
    }

    public void AddMagic(float magic)
    {
        currentMP = Math.Min(currentMP + magic, MaxMP);
    }

    public void AddExperience(double points)
    {
        experience += points;
    }

    public void ShowGameOver()
    {
        gameOverText.ShowTextOnScreen("Game Over!", 4);
    }
}
