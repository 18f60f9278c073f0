/*
 * Stands before what leaves the app (the privacy page): it asks a multiplication an adult can
 * answer, and runs the action only when the typed answer is right. A wrong answer closes the gate.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ParentalGate : MonoBehaviour
{
    public static ParentalGate instance;

    public GameObject gate_Pnl;
    public Text question_Txt;
    public InputField answer_Field;

    private Action onPassed;
    private int answer;

    void Awake()
    {
        instance = this;
    }

    public void ShowParentalControl(Action action)
    {
        int a = UnityEngine.Random.Range(6, 10);
        int b = UnityEngine.Random.Range(6, 10);
        answer = a * b;
        question_Txt.text = a + " x " + b + " = ?";
        answer_Field.text = string.Empty;
        onPassed = action;
        gate_Pnl.SetActive(true);
    }

    public void ClickConfirm()
    {
        gate_Pnl.SetActive(false);
        if (answer_Field.text.Trim() == answer.ToString() && onPassed != null)
            onPassed();
        onPassed = null;
    }

    public void ClickClose()
    {
        gate_Pnl.SetActive(false);
        onPassed = null;
    }
}
